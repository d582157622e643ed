// Stand-in for the POS front program that hosts the plug-in. It fills PluginContext with its own
// services, loads the plug-in from its assembly file as the host does, and turns the cashier's
// typed commands into the host's calls into the plug-in and into the cash register that the
// plug-in's factory creates. The printer's paper is the driver stand-in's debug file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Devices;

namespace FrontHost
{
    public sealed class Host : IDisposable
    {
        private readonly TextWriter output;
        private readonly FileLog log;
        private readonly NotificationService notifications = new NotificationService();
        private readonly IntegrationService integration;
        private readonly User cashier = new User { Name = "Anna Nowak", Code = "7" };
        private readonly Dictionary<Guid, OperationDataContext> operationData = new Dictionary<Guid, OperationDataContext>();
        private readonly Dictionary<string, Action<string[]>> commands;
        private TextReader input;
        private IFrontPlugin plugin;
        private bool shutdownRequested;
        private CashRegisterSettings settings;

        public Host(TextWriter output, string workFolder)
        {
            this.output = output;
            log = new FileLog(Path.Combine(workFolder, "plugin.log"));
            integration = new IntegrationService(Path.Combine(workFolder, "data"));
            ViewManager = new ViewManager(() => input?.ReadLine(), output);
            Operations = new OperationService(output, ViewManager);
            commands = new Dictionary<string, Action<string[]>>
            {
                ["settings"] = _ => PrintSettings((CashRegisterSettings)Factory().DefaultDeviceSettings),
                ["device"] = CreateDevice,
                ["set"] = ChangeSetting,
                ["start"] = _ => { Register().Start(); PrintDeviceInfo(); },
                ["stop"] = _ => { Register().Stop(); PrintDeviceInfo(); },
                ["remove"] = _ => RemoveDevice(),
                ["info"] = _ => PrintInfo(),
                ["session"] = _ => Print(Register().DoOpenSession(new OpenSessionTask(), cashier, ViewManager)),
                ["payin"] = a => Print(Register().DoPayIn(new PayInTask { Sum = Money(a, 1) }, cashier, ViewManager)),
                ["payout"] = a => Print(Register().DoPayOut(new PayOutTask { Sum = Money(a, 1) }, cashier, ViewManager)),
                ["xreport"] = _ => Print(Register().DoXReport(new XReportTask(), cashier, ViewManager)),
                ["zreport"] = _ => Print(Register().DoZReport(new CafeSession(), new ZReportTask(), cashier, ViewManager)),
                ["data"] = _ => Print(Register().GetCashRegisterData()),
                ["opendrawer"] = _ => { Register().OpenDrawer(cashier, ViewManager); output.WriteLine("drawer opened"); },
                ["drawer"] = _ => output.WriteLine($"drawer {(Register().IsDrawerOpened() ? "open" : "closed")}"),
                ["order"] = NewOrder,
                ["line"] = AddLine,
                ["customer"] = a => Order().Customer = new OrganizationDetailsInfo
                {
                    Code = Argument(a, 1), Name = Argument(a, 2), FullAddressCity = a.Length > 3 ? a[3] : null
                },
                ["screen"] = _ => notifications.Screens.OnNext(new OrderEditScreen { Order = Order() }),
                ["nip"] = _ =>
                {
                    if (!Operations.TapPaymentScreenButtons(Order()))
                    {
                        output.WriteLine("no NIP button on the payment screen");
                    }
                },
                ["pay"] = Pay,
                ["discount"] = a => Order().Discount = Money(a, 1),
                ["cheque"] = Cheque,
                ["refund"] = _ => Print(DoCheque(NewChequeTask(isRefund: true))),
                ["replace"] = a =>
                {
                    var task = NewChequeTask(isRefund: a.Length > 1 && a[1] == "refund");
                    task.IsPaymentTypeFastReplacement = true;
                    Print(DoCheque(task));
                },
                ["bill"] = _ => Print(Register().DoBillCheque(new BillTask(), ViewManager)),
                ["text"] = a => Print(Register().PrintText(new PrintTextTask { Document = Markup(a) }, cashier, ViewManager)),
                ["display"] = a => Register().CustomerDisplayText(new CustomerDisplayTextTask
                {
                    TopLeft = Argument(a, 1), TopRight = Argument(a, 2), BottomLeft = Argument(a, 3), BottomRight = Argument(a, 4),
                    MaxShowTimeMillis = a.Length > 5 ? int.Parse(a[5], CultureInfo.InvariantCulture) : 0
                }),
                ["idle"] = a => Register().CustomerDisplayIdle(TimeSpan.FromMilliseconds(int.Parse(Argument(a, 1), CultureInfo.InvariantCulture))),
                ["directio"] = a => { Register().DirectIo(new DirectIoTask { CommandCode = Argument(a, 1) }, cashier, ViewManager); output.WriteLine("done"); },
                ["culture"] = ChangeCulture,
                ["marking"] = _ => Register().CheckFfd12Marking(new CheckFfd12MarkingTask()),
            };
        }

        internal OperationService Operations { get; }

        internal ViewManager ViewManager { get; }

        internal ICashRegister CashRegister { get; private set; }

        internal Order CurrentOrder { get; private set; }

        /// <summary>
        /// Fills PluginContext, then constructs the assembly's IFrontPlugin as the host does.
        /// </summary>
        public void LoadPlugin(string assemblyPath)
        {
            PluginContext.Initialize(log, Operations, notifications, integration, Shutdown);
            var pluginType = Assembly.LoadFrom(assemblyPath).GetTypes()
                .First(type => typeof(IFrontPlugin).IsAssignableFrom(type) && !type.IsAbstract);
            plugin = (IFrontPlugin)Activator.CreateInstance(pluginType);
            if (shutdownRequested)
            {
                UnloadPlugin();
            }
        }

        /// <summary>
        /// Runs one command a line until quit or the end of the input.
        /// </summary>
        public void Run(TextReader commandInput, bool echo)
        {
            input = commandInput;
            while (true)
            {
                if (!echo)
                {
                    output.Write("> ");
                }
                var line = input.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    return;
                }
                if (echo)
                {
                    output.WriteLine("> " + line);
                }
                Execute(line);
            }
        }

        public void Execute(string line)
        {
            var arguments = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(match => match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value).ToArray();
            if (arguments.Length == 0)
            {
                return;
            }
            if (!commands.TryGetValue(arguments[0], out var command))
            {
                output.WriteLine("commands: " + string.Join(" ", commands.Keys) + " quit");
                return;
            }
            try
            {
                command(arguments);
            }
            catch (Exception exception)
            {
                output.WriteLine($"error: {exception.GetType().Name}: {exception.Message}");
            }
        }

        public void Dispose()
        {
            UnloadPlugin();
        }

        private void Shutdown()
        {
            shutdownRequested = true;
            UnloadPlugin();
        }

        private void UnloadPlugin()
        {
            if (plugin == null)
            {
                return;
            }
            plugin.Dispose();
            plugin = null;
            output.WriteLine("plug-in disposed");
        }

        private ICashRegisterFactory Factory() =>
            Operations.CashRegisterFactory ?? throw new InvalidOperationException("no cash register factory is registered");

        private ICashRegister Register() => CashRegister ?? throw new InvalidOperationException("no cash register: use device");

        private Order Order() => CurrentOrder ?? throw new InvalidOperationException("no order: use order");

        private static string Argument(string[] arguments, int index) =>
            arguments.Length > index ? arguments[index] : throw new ArgumentException($"argument {index} is missing");

        private static decimal Money(string[] arguments, int index) => decimal.Parse(Argument(arguments, index), CultureInfo.InvariantCulture);

        /// <summary>
        /// device com PORT [BAUD] | device ethernet ADDRESS PORT: the device settings window's choice,
        /// with Autorun on.
        /// </summary>
        private void CreateDevice(string[] arguments)
        {
            var chosen = Clone((CashRegisterSettings)Factory().DefaultDeviceSettings);
            var connection = Argument(arguments, 1).ToUpperInvariant();
            foreach (var value in Setting<DeviceCustomEnumSetting>(chosen, "ConnectionInterface").Values)
            {
                value.IsDefault = value.Name == connection;
            }
            if (connection == "COM")
            {
                Setting<DeviceStringSetting>(chosen, "PortNumber").Value = Argument(arguments, 2);
                Setting<DeviceStringSetting>(chosen, "BaudRate").Value = arguments.Length > 3 ? arguments[3] : "9600";
            }
            else
            {
                Setting<DeviceStringSetting>(chosen, "HostAddress").Value = Argument(arguments, 2);
                Setting<DeviceNumberSetting>(chosen, "HostPort").Value = Money(arguments, 3);
            }
            chosen.Autorun = true;
            chosen.DeviceId = Guid.NewGuid();
            // Every device made here is listed under the same number and name, whatever connection
            // was chosen.
            Operations.CashRegisters[chosen.DeviceId] = new CashRegisterInfo { Number = 1, Name = "Posnet" };
            CashRegister = Factory().Create(chosen.DeviceId, chosen);
            SetUp(chosen);
        }

        /// <summary>
        /// set NAME VALUE: changes one setting of the device and sets it up again.
        /// </summary>
        private void ChangeSetting(string[] arguments)
        {
            Register();
            var changed = Clone(settings);
            var value = Argument(arguments, 2);
            switch (changed.Settings.FirstOrDefault(setting => setting.Name == Argument(arguments, 1)))
            {
                case DeviceBooleanSetting boolean:
                    boolean.Value = bool.Parse(value);
                    break;
                case DeviceStringSetting text:
                    text.Value = value;
                    break;
                case DeviceNumberSetting number:
                    number.Value = decimal.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case DeviceCustomEnumSetting choice:
                    choice.Values.ForEach(item => item.IsDefault = item.Name == value);
                    break;
                default:
                    throw new ArgumentException($"no setting {arguments[1]}");
            }
            SetUp(changed);
        }

        private void SetUp(CashRegisterSettings chosen)
        {
            settings = chosen;
            try
            {
                CashRegister.Setup(chosen);
            }
            finally
            {
                PrintDeviceInfo();
            }
        }

        private void RemoveDevice()
        {
            Register().RemoveDevice();
            Operations.CashRegisters.Remove(CashRegister.DeviceId);
            CashRegister = null;
            output.WriteLine("device removed");
        }

        /// <summary>
        /// The host keeps settings apart from the plug-in's copy, as it would after reading them
        /// back from its own storage.
        /// </summary>
        private static CashRegisterSettings Clone(CashRegisterSettings source)
        {
            return new CashRegisterSettings
            {
                DeviceId = source.DeviceId,
                FactoryCode = source.FactoryCode,
                Description = source.Description,
                Autorun = source.Autorun,
                Font0Width = source.Font0Width,
                FiscalRegisterPaymentTypes = source.FiscalRegisterPaymentTypes,
                FiscalRegisterTaxItems = source.FiscalRegisterTaxItems,
                Settings = source.Settings.Select(Copy).ToList()
            };
        }

        private static DeviceSetting Copy(DeviceSetting setting)
        {
            DeviceSetting copy = setting switch
            {
                DeviceBooleanSetting boolean => new DeviceBooleanSetting { Value = boolean.Value },
                DeviceStringSetting text => new DeviceStringSetting { Value = text.Value },
                DeviceNumberSetting number => new DeviceNumberSetting
                {
                    Value = number.Value, MinValue = number.MinValue, MaxValue = number.MaxValue, SettingKind = number.SettingKind
                },
                DeviceCustomEnumSetting choice => new DeviceCustomEnumSetting
                {
                    IsList = choice.IsList,
                    Values = choice.Values.Select(value => new DeviceCustomEnumSettingValue
                    {
                        Name = value.Name, Label = value.Label, IsDefault = value.IsDefault
                    }).ToList()
                },
                _ => throw new NotSupportedException(setting.GetType().Name)
            };
            copy.Name = setting.Name;
            copy.Label = setting.Label;
            return copy;
        }

        private static T Setting<T>(DeviceSettings deviceSettings, string name) where T : DeviceSetting =>
            deviceSettings.Settings.OfType<T>().First(setting => setting.Name == name);

        /// <summary>
        /// order NUMBER [TABLE] [SECTION]
        /// </summary>
        private void NewOrder(string[] arguments)
        {
            CurrentOrder = new Order
            {
                Number = int.Parse(Argument(arguments, 1), CultureInfo.InvariantCulture),
                Cashier = cashier,
                TableNumber = arguments.Length > 2 ? int.Parse(arguments[2], CultureInfo.InvariantCulture) : 1,
                Tables = new[] { new Table { RestaurantSection = new Section { Name = arguments.Length > 3 ? arguments[3] : "Hall" } } }
            };
            Operations.Orders[CurrentOrder.Id] = CurrentOrder;
            output.WriteLine($"order {CurrentOrder.Number} opened");
        }

        /// <summary>
        /// line NAME PRICE AMOUNT VAT% [discount=SUM] [container]
        /// </summary>
        private void AddLine(string[] arguments)
        {
            var product = new Product { Name = Argument(arguments, 1), MeasuringUnit = new MeasuringUnit { Name = "szt" } };
            if (arguments.Contains("container"))
            {
                product.Type = ProductType.Container;
                product.ProductTags = new[] { new ProductTag { Group = new ProductTagGroup { Name = "container" }, Value = "container" } };
            }
            var discount = arguments.FirstOrDefault(argument => argument.StartsWith("discount="));
            Operations.Products[product.Id] = product;
            Order().Lines.Add(new OrderLine
            {
                Product = product,
                Price = Money(arguments, 2),
                Amount = Money(arguments, 3),
                Discount = discount == null ? 0 : decimal.Parse(discount.Substring("discount=".Length), CultureInfo.InvariantCulture),
                Vat = Money(arguments, 4)
            });
        }

        /// <summary>
        /// pay cash SUM | pay card SUM NAME [REGISTER-PAYMENT-ID]
        /// </summary>
        private void Pay(string[] arguments)
        {
            if (Argument(arguments, 1) == "cash")
            {
                Order().Cash += Money(arguments, 2);
                return;
            }
            Order().Cards.Add(new CardPayment { Sum = Money(arguments, 2), Name = Argument(arguments, 3), RegisterId = arguments.Length > 4 ? arguments[4] : null });
        }

        /// <summary>
        /// cheque | cheque nip | cheque invoice [NUMBER]
        /// </summary>
        private void Cheque(string[] arguments)
        {
            var task = NewChequeTask(isRefund: false);
            if (arguments.Length > 1)
            {
                task.EInvoiceType = arguments[1] == "invoice" ? EInvoiceType.Invoice : EInvoiceType.WithNip;
                task.EInvoiceNumber = arguments.Length > 2 ? arguments[2] : null;
            }
            Print(DoCheque(task));
        }

        /// <summary>
        /// The data of one operation is kept by its id, so a repeated sale reaches the duplicate check.
        /// </summary>
        private CashRegisterResult DoCheque(ChequeTask task)
        {
            if (!operationData.TryGetValue(task.Id, out var context))
            {
                operationData[task.Id] = context = new OperationDataContext();
            }
            return Register().DoCheque(task, ViewManager, context, Operations);
        }

        /// <summary>
        /// Each sale's Sum is what its line finally costs: its own discount off, and the order
        /// discount spread over the lines in proportion; the order discount is also given whole.
        /// </summary>
        private ChequeTask NewChequeTask(bool isRefund)
        {
            var order = Order();
            var lineSums = order.Lines.Select(line => Math.Round(line.Price * line.Amount - line.Discount, 2)).ToList();
            var total = lineSums.Sum();
            var spread = 0m;
            var sales = new List<ChequeSale>();
            for (var i = 0; i < order.Lines.Count; i++)
            {
                var line = order.Lines[i];
                var share = i == order.Lines.Count - 1 ? order.Discount - spread : total == 0 ? 0 : Math.Round(order.Discount * lineSums[i] / total, 2);
                spread += share;
                sales.Add(new ChequeSale
                {
                    ProductId = line.Product.Id,
                    Name = line.Product.Name,
                    Price = line.Price,
                    Amount = line.Amount,
                    DiscountSum = line.Discount == 0 ? (decimal?)null : line.Discount,
                    Sum = lineSums[i] - share,
                    Vat = line.Vat,
                    TaxId = settings?.FiscalRegisterTaxItems.FirstOrDefault(tax => tax.IsActive && tax.Rate == line.Vat)?.Id
                });
            }
            return new ChequeTask
            {
                Id = isRefund ? Guid.NewGuid() : order.ChequeId,
                OrderId = order.Id,
                OrderNumber = order.Number,
                TableNumber = order.TableNumber,
                OperationTime = DateTime.Now,
                CashierId = Guid.NewGuid(),
                CashierName = cashier.Name,
                IsRefund = isRefund,
                Sales = sales,
                CashPayment = order.Cash,
                CashPayments = order.Cash > 0 ? new List<ChequePayment> { new ChequePayment { Name = "Cash", Sum = order.Cash } } : new List<ChequePayment>(),
                CardPayments = order.Cards.Select(card => new ChequePayment
                {
                    Name = card.Name, Sum = card.Sum, PaymentRegisterId = card.RegisterId, IsDefaultNonCash = card.RegisterId == null
                }).ToList(),
                ResultSum = sales.Sum(sale => sale.Sum.Value),
                DiscountSum = order.Discount == 0 ? (decimal?)null : order.Discount,
                CustomerDetailsInfo = order.Customer,
                TextBeforeCheque = new Document(new XElement("doc")),
                TextAfterCheque = new Document(new XElement("doc", new XElement("f0", $"Order {order.Number}")))
            };
        }

        /// <summary>
        /// text MARKUP: the lines of a document, such as &lt;f0&gt;Hello&lt;/f0&gt;&lt;pagecut/&gt;.
        /// </summary>
        private static Document Markup(string[] arguments) =>
            new Document(XElement.Parse("<doc>" + string.Join(" ", arguments.Skip(1)) + "</doc>"));

        /// <summary>
        /// culture [NAME]: the host's new culture; without a name the plug-in reads the terminal's.
        /// </summary>
        private void ChangeCulture(string[] arguments)
        {
            var culture = arguments.Length > 1 ? CultureInfo.GetCultureInfo(arguments[1]) : null;
            // Without a name, both cultures sent in the notification are null rather than cultures
            // of the host.
            notifications.CultureChanges.OnNext((culture, culture));
            output.WriteLine($"culture {CultureInfo.CurrentCulture.Name}, UI culture {CultureInfo.CurrentUICulture.Name}");
        }

        private void Print(CashRegisterResult result) =>
            output.WriteLine($"result: cash {result.CashSum}, total income {result.TotalIncomeSum}, session {result.Session}, " +
                             $"serial {result.SerialNumber}, document {result.DocumentNumber}");

        private void PrintDeviceInfo()
        {
            var info = Register().GetDeviceInfo();
            output.WriteLine($"device {info.State}: {info.Comment}");
        }

        private void PrintInfo()
        {
            PrintDeviceInfo();
            var query = CashRegister.GetQueryInfo();
            output.WriteLine("taxes: " + string.Join(", ", query.TaxesInfo.Select(tax => $"{tax.Id} {tax.Name}")));
            output.WriteLine("payment types: " + string.Join(", ", query.PaymentTypesInfo.Select(type => $"{type.Id} {type.Name}")));
            output.WriteLine("commands: " + string.Join(", ", query.SupportedCommands.Select(command => $"{command.Code} ({command.Description})")));
            var parameters = CashRegister.GetCashRegisterDriverParameters();
            output.WriteLine($"fonts {parameters.Font0Width}/{parameters.Font1Width}/{parameters.Font2Width}, text {parameters.CanPrintText}, " +
                             $"barcode {parameters.CanPrintBarcode}, bills {parameters.IsBillTaskSupported}, duplicate check {parameters.IsCustomDuplicateCheckSupported}");
            output.WriteLine($"status: {CashRegister.GetCashRegisterStatus(new GetCashRegisterStatusTask()).GetType().Name}");
        }

        private void PrintSettings(CashRegisterSettings defaults)
        {
            output.WriteLine($"factory {defaults.FactoryCode}: {defaults.Description}");
            foreach (var setting in defaults.Settings)
            {
                var value = setting switch
                {
                    DeviceBooleanSetting boolean => boolean.Value.ToString(),
                    DeviceStringSetting text => text.Value,
                    DeviceNumberSetting number => Convert.ToString(number.Value, CultureInfo.InvariantCulture),
                    DeviceCustomEnumSetting choice => string.Join("|", choice.Values.Select(item => item.IsDefault ? "*" + item.Name : item.Name)),
                    _ => "?"
                };
                output.WriteLine($"  {setting.Name} ({setting.Label}) = {value}");
            }
            output.WriteLine($"  Font0Width = {defaults.Font0Width?.Value}");
            output.WriteLine("  payment types: " + string.Join(", ", defaults.FiscalRegisterPaymentTypes.Select(type => $"{type.Id} {type.Name}")));
            output.WriteLine("  taxes: " + string.Join(", ", defaults.FiscalRegisterTaxItems.Select(tax => $"{tax.Id} {tax.Name}")));
        }
    }
}
