using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.PosnetFiscalRegister.Enums;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.CashRegisterFactories {
	/// <summary>
	/// Настройки плагина фискального регистратора
	/// </summary>
	sealed internal class PluginCashRegisterSettings : IPluginCashRegisterSettings {
		//настройки устройства
		public Data.Device.Settings.DeviceSettings DeviceSettings { get; private set; }

		//идентификатор устройства
		public Guid DeviceId { get; private set; }

		//название интерфейса подключения
		public Data.Device.Settings.DeviceCustomEnumSetting ConnectionInterface 
			=> GetSetting<Data.Device.Settings.DeviceCustomEnumSetting>(nameof(ConnectionInterface));

		//печатать имя кассира в чеке
		public Data.Device.Settings.DeviceBooleanSetting PrintCashierName 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(PrintCashierName));

		//печатать данные ФА в чеке
		public Data.Device.Settings.DeviceBooleanSetting InvoiceModeEnabled 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(InvoiceModeEnabled));

		//выводить сообщение для тары
		public Data.Device.Settings.DeviceBooleanSetting ShowContainerMessage 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(ShowContainerMessage));

		//номер порта
		public Data.Device.Settings.DeviceStringSetting PortNumber 
			=> GetSetting<Data.Device.Settings.DeviceStringSetting>(nameof(PortNumber));

		//Отправлять документ NIP для показа конкретного счета в KSeF
		public Data.Device.Settings.DeviceBooleanSetting SendNipDocumentToKsef
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>("SendNIPDocumentToKSeF");

		/// <summary>
		/// Starts with an empty handler, so the field is never null even with no subscribers.
		/// Subscribers receive the new value, and it is raised only from Update when that value
		/// flips.
		/// </summary>
		public event EventHandler<bool> SendNipDocumentToKsefChanged = (a, e) => { };

		//скорость порта
		public Data.Device.Settings.DeviceStringSetting BaudRate 
			=> GetSetting<Data.Device.Settings.DeviceStringSetting>(nameof(BaudRate));

		//IP адрес
		public Data.Device.Settings.DeviceStringSetting HostAddress 
			=> GetSetting<Data.Device.Settings.DeviceStringSetting>(nameof(HostAddress));

		//TCP порт
		public Data.Device.Settings.DeviceNumberSetting HostPort 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(HostPort));

		//Настройка включения дисплея покупателя
		public Data.Device.Settings.DeviceBooleanSetting CustomerDisplayIsEnabled 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(CustomerDisplayIsEnabled));

		//Настройка включения печати поля "Cпособ оплаты проводкой"
		public Data.Device.Settings.DeviceBooleanSetting PrintingTheCashMethodField 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(PrintingTheCashMethodField));

		//Ширина дисплея покупателя в символах
		public Data.Device.Settings.DeviceNumberSetting CustomerDisplayChars 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(CustomerDisplayChars));

		//Количество строк дисплея покупателя
		public Data.Device.Settings.DeviceNumberSetting CustomerDisplayRows 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(CustomerDisplayRows));

		//Строка для вывода на дисплей, когда касса не используется
		public Data.Device.Settings.DeviceStringSetting CustomerDisplayIdleText 
			=> GetSetting<Data.Device.Settings.DeviceStringSetting>(nameof(CustomerDisplayIdleText));


		//Количество печатаемых копий ФА => добавлен для отключения печати копии ФА
		public Data.Device.Settings.DeviceNumberSetting InvoiceCopiesCount 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(InvoiceCopiesCount));

		//Таймаут печати документа, в секундах.
		public Data.Device.Settings.DeviceNumberSetting PrintTimeoutSeconds 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(PrintTimeoutSeconds));

		//показывать ли опцию накладной
		public Data.Device.Settings.DeviceBooleanSetting IsInvoiceOfficeSetting 
			=> GetSetting<Data.Device.Settings.DeviceBooleanSetting>(nameof(IsInvoiceOfficeSetting));

		//Настройка количества дней для выставления накладной
		public Data.Device.Settings.DeviceNumberSetting InvoicePaymentDueDate 
			=> GetSetting<Data.Device.Settings.DeviceNumberSetting>(nameof(InvoicePaymentDueDate));

		//Настройка типа оплаты для соответвия с полем дней для отсрочки
		public Data.Device.Settings.DeviceCustomEnumSetting PaymentTypeWithDueDateSetting 
			=> GetSetting<Data.Device.Settings.DeviceCustomEnumSetting>(nameof(PaymentTypeWithDueDateSetting));


		//журнал приложения
		private readonly ILog _log;

		//название интерфейса подключения по умолчанию
		private readonly static Data.Device.Settings.DeviceCustomEnumSetting DefaultConnectionInterface =
			new Data.Device.Settings.DeviceCustomEnumSetting() {
				Name = nameof(ConnectionInterface),
				Label = PosnetResources.ConnectionInterface,
				Values = new List<Data.Device.Settings.DeviceCustomEnumSettingValue>(2) {
					new Data.Device.Settings.DeviceCustomEnumSettingValue() {
						// Neither interface is marked IsDefault, so the setup window preselects
						// neither COM nor ETHERNET.
						Name = "COM", IsDefault = false, Label = "COM" },
					new Data.Device.Settings.DeviceCustomEnumSettingValue() {
						Name = "ETHERNET", IsDefault = false, Label = "ETHERNET"}
				}
			};

		//Печатать имя кассира в чеке по умолчанию
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultShowPrintCashierName = 
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(PrintCashierName),
				Value = true,
				Label = PosnetResources.PrintCashierName
			};

		//выводить данные ФА в чеке по умолчанию
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultInvoiceModeEnabled =
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(InvoiceModeEnabled),
				Value = true,
				Label = PosnetResources.InvoiceModeEnabled
			};

		//выводить сообщение для тары по умолчанию
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultShowContainerMessage =
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(ShowContainerMessage),
				Value = false,
				Label = PosnetResources.ShowContainerMessage
			};
		//номер порта по умолчанию
		private readonly static Data.Device.Settings.DeviceStringSetting DefaultPortNumber =
			new Data.Device.Settings.DeviceStringSetting() {
				Name = nameof(PortNumber),
				Label = PosnetResources.PortNumber,
				Value = "0"
			};
		//Отправлять документ NIP для показа конкретного счета в KSeF по умолчанию
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultSendNIPDocumentToKSeF =
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = "SendNIPDocumentToKSeF",
				Label = PosnetResources.SendNIPDocumentToKSeF,
				Value = false
			};
		//скорость порта по умолчанию
		private readonly static Data.Device.Settings.DeviceStringSetting DefaultBaudRate =
			new Data.Device.Settings.DeviceStringSetting() {
				Name = nameof(BaudRate),
				Label = PosnetResources.BaudRate,
				Value = "9600"
			};

		//IP адрес по умолчанию
		private readonly static Data.Device.Settings.DeviceStringSetting DefaultHostAddress =
			new Data.Device.Settings.DeviceStringSetting() {
				Name = nameof(HostAddress),
				Label = PosnetResources.HostAddress,
				Value = ""
			};

		//TCP порт по умолчанию
		private readonly static Data.Device.Settings.DeviceNumberSetting DefaultHostPort =
			new Data.Device.Settings.DeviceNumberSetting() {
				Name = nameof(HostPort),
				Value = default(decimal),//владелец должен задать значение
				Label = PosnetResources.HostPort,
				SettingKind = DeviceNumberSettingKind.Spinner
			};
		/// <summary>
		/// Включение дисплея покупателя по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultCustomerDisplayIsEnabled =
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(CustomerDisplayIsEnabled),
				Label = PosnetResources.CustomerDisplayIsEnabled,
				Value = false
			};

		/// <summary>
		/// Включение печати поля "Cпособ оплаты проводкой"
		/// </summary>
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultPrintingTheCashMethodField = 
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(PrintingTheCashMethodField),
				Label = PosnetResources.PrintingCashMethod,
				Value = false
			};

		/// <summary>
		/// Ширина дисплея покупателя в символах - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceNumberSetting DefaultCustomerDisplayChars = 
			new Data.Device.Settings.DeviceNumberSetting() {
				Name = nameof(CustomerDisplayChars),
				Label = PosnetResources.CustomerDisplayChars,
				Value = 40,
				SettingKind = DeviceNumberSettingKind.Spinner
			};


		/// <summary>
		/// Количество строк дисплея покупателя - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceNumberSetting DefaultCustomerDisplayRows = 
			new Data.Device.Settings.DeviceNumberSetting() {
				Name = nameof(CustomerDisplayRows),
				Label = PosnetResources.CustomerDisplayRows,
				Value = 4,
				SettingKind = DeviceNumberSettingKind.Spinner
			};

		/// <summary>
		/// Строка для вывода на дисплей, когда касса не используется - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceStringSetting DefaultCustomerDisplayIdleText = 
			new Data.Device.Settings.DeviceStringSetting() {
				Name = nameof(CustomerDisplayIdleText),
				Label = PosnetResources.CustomerDisplayIdleText,
				Value = PosnetResources.DefaultCustomerDisplayIdleText
			};


		/// <summary>
		/// Количество копий ФА для печати - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceNumberSetting DefaultInvoiceCopiesCount =
			new Data.Device.Settings.DeviceNumberSetting() {
                Name = nameof(InvoiceCopiesCount),
                Value = default(decimal),//владелец должен задать значение
                Label = PosnetResources.InvoiceCopiesCountText,
				MaxValue = 9,
				MinValue = default(decimal),
                SettingKind = DeviceNumberSettingKind.Spinner
            };

        /// <summary>
        /// Таймаут печати документа, в секундах. - по умолчанию
        /// </summary>
        private readonly static Data.Device.Settings.DeviceNumberSetting DefaultPrintTimeoutSeconds = 
			new Data.Device.Settings.DeviceNumberSetting() {
				Name = nameof(PrintTimeoutSeconds),
				Value = 8,
				MaxValue = 60,
				MinValue = 4,
				Label = PosnetResources.PrintTimeoutSeconds,
				SettingKind = DeviceNumberSettingKind.Spinner
			};

		/// <summary>
		/// показывать ли опцию накладной - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceBooleanSetting DefaultIsInvoiceOfficeSetting = 
			new Data.Device.Settings.DeviceBooleanSetting() {
				Name = nameof(IsInvoiceOfficeSetting),
				Value = true,
				Label = PosnetResources.InvoiceOfficeSetting
			};

		/// <summary>
		/// Настройка количества дней для выставления накладной - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceNumberSetting DefaultInvoicePaymentDueDate = 
			new Data.Device.Settings.DeviceNumberSetting() {
				Name = nameof(InvoicePaymentDueDate),
				Value = 14,
				Label = PosnetResources.InvoicePaymentDueDate,
				MaxValue = 30,
				MinValue = default(decimal),
				SettingKind = DeviceNumberSettingKind.Spinner
			};

		/// <summary>
		/// Настройка типа оплаты для соответвия с полем дней для отсрочки - по умолчанию
		/// </summary>
		private readonly static Data.Device.Settings.DeviceCustomEnumSetting DefaultPaymentTypeWithDueDateSetting = 
			new Data.Device.Settings.DeviceCustomEnumSetting() {
				Name = nameof(PaymentTypeWithDueDateSetting),
				Label = PosnetResources.PaymentTypeWithDueDateSetting,
				IsList = true,
				Values = GetListDeviceCustomEnumSettingValue()
			};

		/// <summary>
		/// конструктор
		/// </summary>
		public PluginCashRegisterSettings(IPluginContextWrapper pluginContext) {
			// Until the first Update call, every property reads from these defaults.
			// GetDefaultDeviceSettings builds them by reflecting over every private static field
			// of this class and casting each one to DeviceSetting. Adding a private static field
			// of any other type makes that cast throw here.
			DeviceSettings = GetDefaultDeviceSettings();
			_log = pluginContext.Log;

		}

		/// <summary>
		/// Обновление настроек устройства
		/// </summary>
		/// <param name="settings">настройки устройства</param>
		public void Update(Data.Device.Settings.DeviceSettings settings) {
			_log.StartMethod($"{nameof(settings)} is", settings);

			// Read the old value before DeviceSettings is replaced, otherwise the comparison would
			// see the new settings twice. Both the old and new settings must contain a
			// "SendNIPDocumentToKSeF" entry. If either lacks it, GetSetting returns null and
			// reading Value throws.
			var previousSendNipDocumentToKsef = SendNipDocumentToKsef.Value;
			DeviceSettings = settings;
			NotifyIfChanged(previousSendNipDocumentToKsef, SendNipDocumentToKsef.Value, SendNipDocumentToKsefChanged);

			_log.FinishMethod("");
		}

		/// <summary>
		/// The handler fires only when the two values differ. For example, false then false raises
		/// nothing, and false then true raises it with true. A null handler is skipped.
		/// </summary>
		private void NotifyIfChanged(bool previousValue, bool currentValue, EventHandler<bool> handler) {
			var nameMethod = $"{nameof(previousValue)} is {previousValue}. " +
			                 $"{nameof(currentValue)} is {currentValue}. {nameof(handler)} {handler?.Method?.Name}";
			_log.StartMethod(nameMethod);

			if (previousValue != currentValue) {
				_log.DebugInfo("Value changed, invoking handler");
				handler?.Invoke(this, currentValue);
			}
			
			_log.FinishMethod("");
		}

		/// <summary>
		/// Обновление идентификатора устройства
		/// </summary>
		/// <param name="newDeviceId">идентификатор устройства</param>
		public void UpdateDeviceId(Guid newDeviceId) {
			_log.StartMethod($"{nameof(newDeviceId)} is", newDeviceId);

			// The device id is replaced without raising any change event.
			DeviceId = newDeviceId;

			_log.FinishMethod("");
		}

		//Получение настроек по умолчанию для фискального регистратора
		public Data.Device.Settings.CashRegisterSettings GetDefaultDeviceSettings() {
			// Для корректного отображения настроек в окне конфигурации необходимо перечислить тут все настройки по умолчанию
			var cashRegisterSettingsDefault = new Data.Device.Settings.CashRegisterSettings() {
				FactoryCode = Project.GlobalConst.ShortNamePlugin,
				Description = Project.GlobalConst.ShortNamePlugin,
				Settings = typeof(PluginCashRegisterSettings)
					.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
					.Select(info => (Data.Device.Settings.DeviceSetting)info.GetValue(null)).ToList()
			};

			// Font0Width is not a static field, so the reflection above does not pick it up. It is
			// set through its own property instead. The default is 40, within a range of 10 to 100.
			cashRegisterSettingsDefault.Font0Width = new Data.Device.Settings.DeviceNumberSetting() {
				Name = "Font0Width",
				Value = 40,
				Label = PosnetResources.Font0Width,
				MaxValue = 100,
				MinValue = 10,
				SettingKind = DeviceNumberSettingKind.Spinner
			};

			// The payment-type and tax tables are rebuilt on every call, so each
			// CashRegisterSettings instance gets its own lists.
			cashRegisterSettingsDefault.FiscalRegisterPaymentTypes = GetPaymentTypes();
			cashRegisterSettingsDefault.FiscalRegisterTaxItems = GetTaxes();

			return cashRegisterSettingsDefault;
		}
		/// <summary>
		/// This method is called from a static field initializer. It therefore runs once, when the
		/// class is first touched, and the list is fixed from then on. PluginContext.Operations
		/// must already be available at that moment. If the call fails there, the failure surfaces
		/// as a TypeInitializationException.
		/// </summary>
		private static List<Data.Device.Settings.DeviceCustomEnumSettingValue> GetListDeviceCustomEnumSettingValue() {
			var itemsDeviceCustomEnumSettingValue = new List<Data.Device.Settings.DeviceCustomEnumSettingValue>();
			var paymentTypes = PluginContext.Operations.GetPaymentTypes();

			// A null payment type is kept as an entry with a null Name and Label rather than
			// skipped.
			foreach (var paymentType in paymentTypes) {
				itemsDeviceCustomEnumSettingValue.Add(new Data.Device.Settings.DeviceCustomEnumSettingValue() {
					Name = paymentType?.Name,
					IsDefault = false,
					Label = paymentType?.Name
				});
			}

			return itemsDeviceCustomEnumSettingValue;
		}

		//список типов платежей, используемых в этой кассе
		private List<Data.Device.Settings.FiscalRegisterPaymentType> GetPaymentTypes() {
			var fiscalRegisterPaymentTypes = new List<Data.Device.Settings.FiscalRegisterPaymentType>();

			// The names come from the enum itself, so TryParse always succeeds here.
			var names = Enum.GetNames(typeof(RegisterPaymentType));
			foreach (var name in names) {
				Enum.TryParse(name, out RegisterPaymentType enumItem);
				// The resource key is the enum member name, looked up in the current UI culture.
				// When no text is found, the raw member name is shown instead.
				string text = PosnetResources.ResourceManager.GetString(enumItem.ToString(), CultureInfo.CurrentUICulture);

				if (string.IsNullOrEmpty(text)) {
					text = enumItem.ToString();
				}
				// The Id is the enum's integer value as a string. For example, a member with value
				// 2 gets Id "2". Renumbering the enum therefore changes the stored Ids.
				fiscalRegisterPaymentTypes.Add(new Data.Device.Settings.FiscalRegisterPaymentType() { Id = ((int)enumItem).ToString(), Name = text });
			}
			return fiscalRegisterPaymentTypes;
		}

		//список налогов, используемых в этой кассе
		private List<Data.Device.Results.FiscalRegisterTaxItem> GetTaxes() {
			// The Ids "0" through "4" are listed in the same order as the labels A through E.
			return new List<Data.Device.Results.FiscalRegisterTaxItem>(5) {
				new Data.Device.Results.FiscalRegisterTaxItem("0", true, false, 23M, "A - 23%"),
				new Data.Device.Results.FiscalRegisterTaxItem("1", true, false, 8M, "B - 8%"),
				new Data.Device.Results.FiscalRegisterTaxItem("2", true, false, 5M, "C - 5%"),
				new Data.Device.Results.FiscalRegisterTaxItem("3", true, false, 0M, "D - 0%"),
				new Data.Device.Results.FiscalRegisterTaxItem("4", false, false, 13M, "E - extempted"),
			};
		}

		private T GetSetting<T>(string name) where T : Data.Device.Settings.DeviceSetting {
			// The property names and the Name strings in the defaults must match exactly.
			// SendNipDocumentToKsef passes a literal for this reason, since its property name
			// differs in casing. A missing name returns null, and with duplicate names the first
			// one wins. A setting whose name matches but whose type differs from T throws
			// InvalidCastException.
			return (T)DeviceSettings.Settings.FirstOrDefault((setting) => setting.Name == name);
		}
	}
}
