/*
 * Hosted service that connects the plugin to the host on Start and releases those connections on
 * Stop. Start registers the cash register factory and a culture-change subscription in a container
 * that lives as long as the service. It also listens for changes to the KSeF NIP setting. A true
 * value registers the NIP button and sends each order on an order-edit screen to the order-edit
 * handler, which enables or disables that button. A false value disposes the button and its screen
 * subscription.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.Project.Infrastructure
{
    internal sealed class Subscription : IHostedService
    {
        private readonly ICashRegisterFactory _cashRegisterFactory;
        private readonly IButtonToPaymentScreen _buttonToPaymentScreen;
        private readonly IOrderEditScreenChanged _orderEditScreenChanged;
        private readonly IPluginCashRegisterSettings _pluginCashRegisterSettings;
        private readonly CompositeDisposable _subscriptions;
        /// <summary>
        /// Not readonly because each switch of the setting to true replaces it with a fresh
        /// container.
        /// </summary>
        private CompositeDisposable _buttonDisposables;
        private readonly IPluginContextWrapper _pluginContext;
        
        public Subscription(
            IPluginContextWrapper pluginContext,
            ICashRegisterFactory cashRegisterFactory,
            IButtonToPaymentScreen buttonToPaymentScreen,
            IOrderEditScreenChanged orderEditScreenChanged,
            IPluginCashRegisterSettings pluginCashRegisterSettings)
        {
            this._cashRegisterFactory = cashRegisterFactory;
            this._buttonToPaymentScreen = buttonToPaymentScreen;
            this._orderEditScreenChanged = orderEditScreenChanged;
            this._pluginCashRegisterSettings = pluginCashRegisterSettings;
            this._subscriptions = new CompositeDisposable();
            this._buttonDisposables = new CompositeDisposable();
            this._pluginContext = pluginContext;
        }

        /// <summary>
        /// <see cref="IHostedService"/>
        /// </summary>
        public void Start()
        {
            Subscribe();
        }

        /// <summary>
        /// <see cref="IHostedService"/>
        /// </summary>
        public void Stop()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            // The button comes only from this event, and Subscribe registers no button itself.
            this._pluginCashRegisterSettings.SendNipDocumentToKsefChanged += SubscribeToButton;
            this._subscriptions.Add(this._pluginContext.Operation.RegisterCashRegisterFactory(this._cashRegisterFactory));

            // The host sends a pair of cultures: Item1 becomes the formatting culture and Item2
            // the UI culture.
            this._subscriptions.Add(this._pluginContext.Notification.CurrentCultureChanged
                .Subscribe(cultures => this.InitLocalization(cultures.Item1, cultures.Item2)));
        }

        private void SubscribeToButton(object sender, bool newValue)
        {
            if (newValue)
            {
                // A new container is needed because a disposed CompositeDisposable disposes
                // anything added to it at once.
                _buttonDisposables = new CompositeDisposable();
                _buttonDisposables.Add(this._buttonToPaymentScreen.RegisterNipButton());
                // Screen changes are narrowed to order-edit screens, and each screen's order goes
                // to the handler.
                _buttonDisposables.Add(this._pluginContext.Notification.ScreenChanged
                    .OfType<IOrderEditScreen>()
                    .Select(x => x.Order)
                    .Subscribe(this._orderEditScreenChanged.Subscribe));
                return;
            }
            DisposeButton();
        }

        private void DisposeButton()
        {
            try
            {
                // The null checks cover a container that was never created. Errors are logged and
                // swallowed, so Stop and the settings handler still finish.
                _buttonDisposables?.Dispose();
                _buttonDisposables?.Clear();
            }
            catch (Exception e)
            {
                this._pluginContext.Log.DebugError(e);
            }
        }

        private void Unsubscribe()
        {
            // Detaches the settings handler, then disposes the factory registration, the culture
            // subscription and the NIP button with its screen subscription. After this the
            // container cannot take new items.
            this._pluginCashRegisterSettings.SendNipDocumentToKsefChanged -= SubscribeToButton;
            this._subscriptions.Dispose();
            DisposeButton();
        }

        private void InitLocalization(CultureInfo culture = null, CultureInfo uiCulture = null)
        {
            // The host terminal settings supply both cultures only when neither one is given.
            if (culture == null && uiCulture == null)
            {
                IHostTerminalSettings hostSettings = this._pluginContext.Operation.GetHostTerminalSettings();
                culture = hostSettings.Culture;
                uiCulture = hostSettings.UICulture;
            }

            // Sets both the defaults for the application domain and the calling thread's own
            // cultures.
            CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
