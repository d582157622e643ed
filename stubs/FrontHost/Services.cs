// Part of the stand-in for the POS front program: the host services the plug-in calls, with only
// the members it calls, each doing the host's work plainly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.UI;

namespace FrontHost
{
    /// <summary>
    /// The plug-in's log, one line per message in a file.
    /// </summary>
    internal sealed class FileLog : ILog
    {
        private readonly string path;

        public FileLog(string path)
        {
            this.path = path;
        }

        public void Info(string message) => Write("INFO", message);

        public void InfoFormat(string format, params object[] args) => Write("INFO", string.Format(format, args));

        public void Warn(string message) => Write("WARN", message);

        public void Error(string message) => Write("ERROR", message);

        public void Error(string message, Exception exception) => Write("ERROR", message + ": " + exception);

        private void Write(string level, string message)
        {
            lock (path)
            {
                File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
            }
        }
    }

    internal sealed class OperationService : IOperationService
    {
        private readonly TextWriter output;
        private readonly ViewManager viewManager;
        private readonly Dictionary<Guid, Action<(IOrder order, IOperationService os, IViewManager vm)>> buttons =
            new Dictionary<Guid, Action<(IOrder order, IOperationService os, IViewManager vm)>>();

        public OperationService(TextWriter output, ViewManager viewManager)
        {
            this.output = output;
            this.viewManager = viewManager;
        }

        public ICashRegisterFactory CashRegisterFactory { get; private set; }

        public Dictionary<Guid, Order> Orders { get; } = new Dictionary<Guid, Order>();

        public Dictionary<Guid, Product> Products { get; } = new Dictionary<Guid, Product>();

        public Dictionary<Guid, CashRegisterInfo> CashRegisters { get; } = new Dictionary<Guid, CashRegisterInfo>();

        public TerminalSettings TerminalSettings { get; } = new TerminalSettings
        {
            Culture = CultureInfo.CurrentCulture,
            UICulture = CultureInfo.CurrentUICulture
        };

        public IDisposable RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
        {
            CashRegisterFactory = cashRegisterFactory;
            output.WriteLine($"cash register factory registered: {cashRegisterFactory.FactoryCode}");
            return Disposable.Create(() =>
            {
                CashRegisterFactory = null;
                output.WriteLine($"cash register factory unregistered: {cashRegisterFactory.FactoryCode}");
            });
        }

        public void AddNotificationMessage(string message, string source, TimeSpan? timeout) => output.WriteLine($"[notification] {source}: {message}");

        public void AddWarningMessage(string message, string source, TimeSpan? timeout) => output.WriteLine($"[warning] {source}: {message}");

        public void AddErrorMessage(string message, string source, TimeSpan? timeout) => output.WriteLine($"[error] {source}: {message}");

        public IHostTerminalSettings GetHostTerminalSettings() => TerminalSettings;

        public IRestaurant GetHostRestaurant() => new Restaurant { LegalName = "Bistro Pod Lipami Sp. z o.o.", TaxId = "5213000000" };

        public IEnumerable<IPaymentType> GetPaymentTypes() => new[]
        {
            new PaymentType { Name = "Cash" }, new PaymentType { Name = "Card" }, new PaymentType { Name = "Transfer" }
        };

        public ICredentials GetDefaultCredentials() => new Credentials();

        public IOrder TryGetOrderById(Guid orderId) => Orders.TryGetValue(orderId, out var order) ? order : null;

        public IProduct TryGetProductById(Guid productId) => Products.TryGetValue(productId, out var product) ? product : null;

        public ICashRegisterInfo TryGetCashRegisterInfoById(Guid cashRegisterId) =>
            CashRegisters.TryGetValue(cashRegisterId, out var info) ? info : null;

        public void AddOrderExternalData(string key, ExternalDataItem value, IOrder order, ICredentials credentials) =>
            output.WriteLine($"order {order.Number} external data {key} = {value.Value}");

        public (Guid buttonId, IDisposable button) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            Action<(IOrder order, IOperationService os, IViewManager vm)> callback, string iconGeometry)
        {
            var id = Guid.NewGuid();
            buttons[id] = callback;
            output.WriteLine($"payment screen button added: {caption}");
            return (id, Disposable.Create(() =>
            {
                buttons.Remove(id);
                output.WriteLine($"payment screen button removed: {caption}");
            }));
        }

        public void UpdatePaymentScreenButtonState(Guid buttonId, bool isChecked)
        {
            if (buttons.ContainsKey(buttonId))
            {
                output.WriteLine($"payment screen button {(isChecked ? "checked" : "unchecked")}");
            }
        }

        /// <summary>
        /// The cashier taps each button on the payment screen of the order.
        /// </summary>
        public bool TapPaymentScreenButtons(IOrder order)
        {
            foreach (var callback in new List<Action<(IOrder, IOperationService, IViewManager)>>(buttons.Values))
            {
                callback((order, this, viewManager));
            }
            return buttons.Count > 0;
        }
    }

    internal sealed class NotificationService : INotificationService
    {
        public Subject<(CultureInfo culture, CultureInfo uiCulture)> CultureChanges { get; } = new Subject<(CultureInfo culture, CultureInfo uiCulture)>();

        public Subject<IScreen> Screens { get; } = new Subject<IScreen>();

        public IObservable<(CultureInfo culture, CultureInfo uiCulture)> CurrentCultureChanged => CultureChanges;

        public IObservable<IScreen> ScreenChanged => Screens;
    }

    internal sealed class IntegrationService : IPluginIntegrationService
    {
        private readonly string dataFolder;

        public IntegrationService(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public string GetDataStorageDirectoryPath() => dataFolder;
    }

    /// <summary>
    /// Each dialog prints its text and reads its answer from the next input line; an empty line
    /// is Cancel.
    /// </summary>
    internal sealed class ViewManager : IViewManager
    {
        private readonly Func<string> readLine;
        private readonly TextWriter output;

        public ViewManager(Func<string> readLine, TextWriter output)
        {
            this.readLine = readLine;
            this.output = output;
        }

        public InputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool enableCancel, int maxLength,
            bool isMultiline, bool capitalize, bool isPassword, bool enableBarcode, string hint, IEnumerable<string> suggestions)
        {
            var answer = Ask(title + ":");
            return string.IsNullOrEmpty(answer) ? null : new StringInputDialogResult(answer);
        }

        public void ShowErrorPopup(string message) => output.WriteLine($"[popup] {message}");

        public bool ShowOkCancelPopup(string title, string message) => !string.IsNullOrEmpty(Ask($"{title}: {message} (any text for OK, empty line for Cancel)"));

        private string Ask(string question)
        {
            output.WriteLine($"[dialog] {question}");
            return readLine()?.Trim();
        }
    }

    /// <summary>
    /// The custom data of one operation, kept while the operation is repeated.
    /// </summary>
    internal sealed class OperationDataContext : IOperationDataContext
    {
        private string data;

        public string GetCustomData() => data;

        public void SetCustomData(string customData) => data = customData;
    }
}
