/*
 * Core of the register plugin: it opens the driver connection, runs printer commands through
 * ExecCommand and holds the shared helpers that the operation files use. Start reads the settings,
 * creates and opens the device handle over serial or network, cancels any open transaction and
 * loads version, clock, VAT, payment and currency data; Stop and ReleaseDriver undo this.
 * ExecCommand runs one request at a time under deviceLock, turns driver status codes into
 * DeviceException through CheckLastError and returns the reply as name/value pairs. The
 * customer-display idle timer fires on a pool thread and shares that lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Timers;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Enums;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Storage;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using Brarovo.Front.Api.UI;
using Brarovo.Front.Api.Data.Common;
using OlapReport = Brarovo.Front.Api.PosnetFiscalRegister.Models.OLAP;

#pragma warning disable IDE0060, IDE0079

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	// ReSharper disable once InconsistentNaming
	sealed partial class PosnetCashRegister : ICashRegister
	{
        /// <summary>
        /// Unit names are cut to this many characters in the jm field of trline.
        /// </summary>
        private const int MaxUnitMeasureName = 4;

		/// <summary>
		/// Product names and container descriptions are cut to this length.
		/// </summary>
		private const int MaxUnitProductName = 80;

		/// <summary>
		/// Sent as fe when a container document closes.
		/// </summary>
		private const string _automaticEndOfFooterFlag = "1";
        private const int MillisecondsPerSecond = 1000;

		private const string BarCodeTag = "barcode";
		private const string LogoTag = "logo";
		/// <summary>
		/// Minimum normal-font width. Configured widths below it are raised to it.
		/// </summary>
		internal const int MaxLineWidth = 40;
		/// <summary>
		/// Minimum width for the wide fonts used by f1 and f2 lines.
		/// </summary>
		internal const int MaxWideFontLineWidth = 20;

        public string DeviceName => PosnetResources.PosnetFiscalRegisterName;

        public Guid DeviceId { get; private set; }

		/// <summary>
		/// Set in Start from PrintTimeoutSeconds times 1000, or 8000 ms when the setting is unset.
		/// It is 0 before Start.
		/// </summary>
		private uint PrintTimeout;
		private const int PrintTimeoutDefault = 8000;
		private const int NonPrintTimeout = 8000;
		private string statusMessage = "";

		/// <summary>
		/// Changed only through SetState, which also replaces the status message.
		/// </summary>
		private State state = State.Stopped;

		private List<FiscalRegisterPaymentType> PaymentTypesInfo { get; set; } = new List<FiscalRegisterPaymentType>();
		private List<FiscalRegisterTaxItem> TaxesInfo { get; set; } = new List<FiscalRegisterTaxItem>();

		/// <summary>
		/// localDevice is the opened device that requests go to, and device is the handle it was
		/// opened from. Both are zero when released.
		/// </summary>
		private IntPtr localDevice = IntPtr.Zero;
		private IntPtr device = IntPtr.Zero;
		/// <summary>
		/// Replaced by StartTimer and set to null by StopTimer, both under deviceLock.
		/// </summary>
		private System.Timers.Timer timer = new System.Timers.Timer();
		/// <summary>
		/// Guards the device handle and the idle timer, which the timer's pool thread also uses.
		/// </summary>
		private readonly object deviceLock = new object();
		/// <summary>
		/// Whether a non-fiscal form is open on the printer, so an error on the line that opened
		/// it still ends it.
		/// </summary>
		private bool nonFiscalFormOpened;
		private const int ZReportTimeout = 60000;

        private int font0Width = MaxLineWidth;
		private int font1Width = MaxWideFontLineWidth;
		private int font2Width = MaxWideFontLineWidth;

		/// <summary>
		/// The only direct command exposed. DirectIo acts on EndNonFiscal alone.
		/// </summary>
		private readonly List<SupportedCommand> supportedCommands = new List<SupportedCommand>()
		{
			new SupportedCommand("EndNonFiscal", PosnetResources.PosnetCashRegisterEndNonFiscal)
		};
		/// <summary>
		/// Filled in Start from currget, or set to PLN when the device gives no name. Invoices
		/// print it after each payment sum.
		/// </summary>
		private string cashRegisterCurrencyCode = string.Empty;
		private const string DefaultCurrencyCode = "PLN";
		/// <summary>
		/// Payment type id used for the default non-cash payment and as the return value after an
		/// unknown id in GetPaymentId.
		/// </summary>
		private const string DefaultNonCashPaymentNumber = "2";

		private readonly Dictionary<string, string> qrSize = new Dictionary<string, string> { { "tiny", "4" }, { "small", "5" }, { "normal", "6" }, { "large", "7" }, { "extralarge", "8" } };

		private readonly Dictionary<string, string> qrCorrection = new Dictionary<string, string> { { "low", "0" }, { "medium", "1" }, { "high", "2" }, { "ultra", "3" } };

		/// <summary>
		/// Set in Start. ExecCommand decodes reply names and values with it.
		/// </summary>
		System.Text.Encoding encoding;
		private const int DefaultIdleTimeInMillisec = 60000;
		private readonly INipManager _nipManager;
		private readonly IPluginCashRegisterSettings _pluginCashRegister;
		private readonly IPluginContextWrapper _pluginContextWrapper;
		private Brarovo.Front.Api.Data.Device.State _deviceState;

		/// <summary>
		/// Payment names and comments are cut to this length for trpayment.
		/// </summary>
		private const int PaymentNameLength = 25;

        private readonly ILog _log;
        private readonly IStorage storage;

		/// <summary>
		/// Reads the settings once. font0Width is at least 40, and the wide fonts use half of
		/// Font0Width with a floor of 20. So Font0Width 48 gives 48 and 24, and 32 gives 40 and 20.
		/// </summary>
		private PosnetCashRegister(Guid deviceId, IServiceProvider serviceProvider)
		{
            const int width = 2;
            
			SetState(State.Stopped);
			_pluginCashRegister = serviceProvider.GetRequiredService<IPluginCashRegisterSettings>();
			_pluginContextWrapper = serviceProvider.GetRequiredService<IPluginContextWrapper>();
			_nipManager = serviceProvider.GetRequiredService<INipManager>();
            storage = serviceProvider.GetRequiredService<IStorage>();
            _log = _pluginContextWrapper.Log;

			DeviceId = deviceId;

			font0Width = Math.Max((int)(_pluginCashRegister.GetDefaultDeviceSettings()?.Font0Width?.Value ?? MaxLineWidth), MaxLineWidth);
			font1Width = Math.Max((int)(_pluginCashRegister.GetDefaultDeviceSettings()?.Font0Width?.Value / width ?? MaxWideFontLineWidth), MaxWideFontLineWidth);
			font2Width = font1Width;
			LogInfo($"PosnetCashRegister configurated, font0Width={font0Width}, font1Width={font1Width}, font2Width={font2Width}");
		}

        internal static ICashRegister Create(Guid deviceId, IServiceProvider serviceProvider)
		{
			return new PosnetCashRegister(deviceId, serviceProvider);
		}

		public DeviceInfo GetDeviceInfo()
		{
			string comment = "";
			switch(state)
			{
				case State.Stopped:
					// A stop that carries a message, such as a start failure, shows that message;
					// otherwise the generic stopped text is shown. InTransition leaves the comment
					// empty.
					comment = !string.IsNullOrWhiteSpace(statusMessage) ? statusMessage : PosnetResources.DeviceStoppedState;
					break;
				case State.Started:
					comment = PosnetResources.DeviceStartedState;
					break;
			}
			return new DeviceInfo { State = state, Comment = comment, Settings = _pluginCashRegister.DeviceSettings };
		}

		public void Start()
		{
			LogInfo("PosnetCashRegister Start()");
			SetState(State.InTransition);

			// A setting of 2.5 seconds becomes 2500 ms. A missing setting uses 8000.
			PrintTimeout = _pluginCashRegister.PrintTimeoutSeconds.Value != null
				? Convert.ToUInt32(_pluginCashRegister.PrintTimeoutSeconds.Value * MillisecondsPerSecond)
				: PrintTimeoutDefault;

            try
			{
				// The encoding must exist before any command runs, since ExecCommand decodes
				// replies with it. A failure here stops the device.
				encoding = System.Text.Encoding.GetEncoding(PosnetDriver.DefaultEncodingName);
			}
			catch (ArgumentException e)
			{
				PluginContext.Log.Error("Failed to set encoding: \"" + PosnetDriver.DefaultEncodingName + "\" with error: \"" + e.Message + "\"");
				SetState(State.Stopped);
				throw new DeviceException(e.Message, e);
			}

			// Any handles from an earlier start are released before new ones are created, so Start
			// can be called again.
			ReleaseDriver();

			var libraryVersionNumber = PosnetDriver.GetLibraryVersion();
			// The library version packs major, minor and build numbers into one value, so
			// 0x01020003 reads as 1.2.3.
			long majorVersionNumber = (libraryVersionNumber & 0xff000000) >> 24;
			int minorVersionNumber = (libraryVersionNumber & 0x00ff0000) >> 16;
			int buildNumber = (libraryVersionNumber & 0x0000ffff);

			LogInfo($"PosnetCashRegister Start() - Library version {majorVersionNumber}.{minorVersionNumber}.{buildNumber}");

			// The default connection interface decides the transport: COM means serial, and
			// anything else means network. First throws when no value is marked as default.
			string conn = _pluginCashRegister.ConnectionInterface.Values.First(value => value.IsDefault).Name.ToUpperInvariant();
			var posnetInterface = conn == "COM" ? PosnetInterface.PiRs232 : PosnetInterface.PiEthernet;
			try
			{
				device = PosnetDriver.CreateDeviceHandle(posnetInterface);
				if(device == IntPtr.Zero)
				{
					CheckLastError();
				}
				PosnetDriver.SetDebugLevel(device, 0xfffffffe);
				PosnetDriver.SetDebugFileName(device, "PosnetLog.txt+");

				LogInfo($"PosnetCashRegister Start() - OpenDevice: POS_CreateDeviceHandle={device}");

				if(device == IntPtr.Zero)
				{
					CheckLastError();
				}

				if(conn == "COM")
				{
                    // Serial settings go as one string. Port 3 at 9600 baud gives
                    // COM3,9600,8,N,1,H.
                    var cmdPort = "COM" + _pluginCashRegister.PortNumber.Value + "," + _pluginCashRegister.BaudRate.Value + ",8,N,1,H";
					LogInfo($"PosnetCashRegister Start() - SetDeviceParam: {cmdPort}");
					PosnetDriver.SetDeviceParam(device, PosnetSettings.PpComSettings, cmdPort);
				}
				else if(conn == "ETHERNET")
				{
                    var host = _pluginCashRegister.HostAddress.Value;
                    var port = _pluginCashRegister.HostPort.Value.ToString();

					LogInfo($"PosnetCashRegister Start() - POS_SetDeviceParam: ip={host}");
					PosnetDriver.SetDeviceParam(device, PosnetSettings.PpIp, host);
					// Each network parameter is checked right after it is set, so a bad host fails
					// before the port is set.
					CheckLastError();

					LogInfo($"PosnetCashRegister Start() - POS_SetDeviceParam: ipPort={port}");
					PosnetDriver.SetDeviceParam(device, PosnetSettings.PpIpPort, port);
					CheckLastError();
				}

				LogInfo("PosnetCashRegister Start() -OpenDevice()");
				localDevice = PosnetDriver.OpenDevice(device);
				if(localDevice == IntPtr.Zero)
				{
					CheckLastError();
				}

				// ResetPrinter(true) cancels only when strns reports an open transaction. This
				// clears a receipt left open before the start.
				ResetPrinter(true);
				ReadVersionInfo();
				ReadDateTime();
				// The VAT and payment tables are loaded here, and GetQueryInfo returns them as
				// they stand.
				ReadVatTable();
				ReadPaymentTypesTable();
				InitCurrentCurrencyCode();
			}
			catch(DeviceException)
			{
				// Any device error during setup releases both handles and leaves the state
				// Stopped, with the start-error text, before rethrowing.
				ReleaseDriver();
				SetState(State.Stopped, PosnetResources.ErrorDeviceStart);
				throw;
			}

			LogInfo("PosnetCashRegister Start() - Ok!");
			SetState(State.Started, PosnetResources.DeviceWorks);
		}

		public void Stop()
		{
			LogInfo("PosnetCashRegister Stop()");
			// The timer and the display are touched only when the display is enabled. A display
			// error is logged, not thrown.
			if(_pluginCashRegister.CustomerDisplayIsEnabled.Value)
			{
				StopTimer();
				TryClearDisplay();
			}

			ReleaseDriver();
			SetState(State.Stopped, PosnetResources.DeviceStopped);
			LogInfo("PosnetCashRegister Stop() - Ok!");
		}

		public void Setup(DeviceSettings settings)
		{
			if(settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			LogInfo("Setup");
			// Settings are applied with the device stopped, and the device starts again only when
			// Autorun is set.
			Stop();
			_pluginCashRegister.Update(settings);
			if(settings.Autorun)
			{
				Start();
			}
			LogInfo("Setup OK");
		}

		public void RemoveDevice()
		{
			LogInfo("Remove Device");
			Stop();
			LogInfo("Remove Device - Ok");
		}

		/// <summary>
		/// Always throws, because this register has no marking check.
		/// </summary>
		public CheckFfd12MarkingResult CheckFfd12Marking(CheckFfd12MarkingTask task)
		{
			LogInfo("PosnetCashRegister CheckFfd12Marking() not supported");
			throw new InvalidOperationException();
		}

		private void SetState(State newState, string message = "")
		{
            state = newState;
            statusMessage = message;
		}

		private void LogError(string message)
		{
			PluginContext.Log.Error(message);
		}

		private void LogError(string message, Exception e)
		{
			PluginContext.Log.Error(message, e);
		}

		private void LogWarn(string message)
		{
			PluginContext.Log.Warn(message);
		}

		private void LogInfo(string message)
		{
			PluginContext.Log.Info(message);
		}

		/// <summary>
		/// Closes the opened device before destroying its handle, and zeroes both, so a second call
		/// does nothing.
		/// </summary>
		private void ReleaseDriver()
		{
			LogInfo("PosnetCashRegister ReleaseDriver()");
			if(localDevice != IntPtr.Zero)
			{
				LogInfo("PosnetCashRegister ReleaseDriver()  POS_CloseDevice");
				PosnetDriver.CloseDevice(localDevice);
				localDevice = IntPtr.Zero;
			}

			if(device != IntPtr.Zero)
			{
				LogInfo("PosnetCashRegister ReleaseDriver() - POS_DestroyDeviceHandle");
				PosnetDriver.DestroyDeviceHandle(device);
				device = IntPtr.Zero;
			}
		}

		private void CheckLastError(bool resetOnError = false, uint code = 0)
		{
			// A code passed by the caller, such as a PostRequest status, takes precedence over the
			// driver's last error. An OK status returns without throwing.
			PosnetStatus errorCode = (PosnetStatus)(code == 0
				? PosnetDriver.GetError(device)
				: code);

			if(errorCode == PosnetStatus.PnStatusOk)
			{
				return;
			}

			string errorDescription = null;
			// Codes in a printer range are rebased to zero to index the description table.
			// Example: PnsCashRegLow + 5 looks up key 5.
			if(errorCode >= PosnetStatus.PnsCashRegLow && errorCode <= PosnetStatus.PnsCashRegHigh)
			{
				uint errorCodeNormalized = errorCode - PosnetStatus.PnsCashRegLow;
				errorDescription = (PosnetDefs.CashRegisterErrorDescriptions.ContainsKey(errorCodeNormalized)
					? PosnetDefs.CashRegisterErrorDescriptions[errorCodeNormalized]
					: "Unknown error");
				LogError($"PosnetDriver CheckLastError() - cash register error: {errorCode}");
			}
			else if(errorCode >= PosnetStatus.PnsCashRegCommLow && errorCode <= PosnetStatus.PnsCashRegCommHigh)
			{
				uint errorCodeNormalized = errorCode - PosnetStatus.PnsCashRegCommLow;
				errorDescription = (PosnetDefs.CashRegisterCommErrorDescriptions.ContainsKey(errorCodeNormalized)
					? PosnetDefs.CashRegisterCommErrorDescriptions[errorCodeNormalized]
					: "Unknown error");
				LogError($"PosnetDriver CheckLastError() - cash register communication error: {errorCode}");
			}
			else
			{
				// Other codes are looked up unchanged in the general table.
				errorDescription = PosnetDefs.ErrorDescriptions.ContainsKey(errorCode)
					? PosnetDefs.ErrorDescriptions[errorCode]
					: "Unknown error";

				LogError($"PosnetDriver CheckLastError() - general error: {errorCode}");
			}

			// The reset is best effort. TryResetPrinter logs its own failure, so the original
			// error is still thrown.
			if(resetOnError)
			{
				TryResetPrinter();
			}

			PosnetThrow(errorDescription, (uint)errorCode);
		}

		/// <summary>
		/// A null or empty message returns without throwing, and the caller then carries on. The
		/// driver status, when given, becomes the exception's InternalErrorCode.
		/// </summary>
		private void PosnetThrow(string strMessage, uint code = 0)
		{
			if(string.IsNullOrEmpty(strMessage))
			{
				return;
			}

			LogError("PosnetDriver PosnetThrow(" + strMessage);
			throw new DeviceException((int)code, strMessage);
		}

		private void TryResetPrinter(bool openedTtransationOnly = false)
		{
			LogInfo($"TryResetPrinter :: openedTtransationOnly is {openedTtransationOnly}");
			try
			{
				ResetPrinter(openedTtransationOnly);
			}
			catch(DeviceException ex)
			{
				LogError($"TryResetPrinter error {ex.Message}");
			}
		}

		private bool TryReadCurrentCurrency(out string currencyCode)
		{
			// A reply without na returns false, and InitCurrentCurrencyCode then uses the default
			// currency.
			if(!Helpers.TryGetStringValue(ExecCommand(cmd: "currget", timeout: NonPrintTimeout, resetOnError: false), key: "na", value: out currencyCode))
			{
				currencyCode = null;
				return false;
			}

			return true;
		}

		private void ResetPrinter(bool openedTtransationOnly = false)
		{
			// With false, trcancel is always sent. With true, it is sent only when strns reports
			// an open transaction.
			if(!openedTtransationOnly || IsTransactionOpened())
			{
				CancelTranstaction();
			}
		}

		private void CancelTranstaction()
		{
			ExecCommand(cmd: "trcancel", timeout: PrintTimeout, resetOnError: false);
		}

		private bool IsTransactionOpened()
		{
			return TryGetTransactionStatus(out var status)
				   && status == TransactionOpenStatus.Open;
		}

		private bool TryGetTransactionStatus(out TransactionOpenStatus status)
		{
			// A to value that cannot be read counts as not open.
			if(!Helpers.TryGetEnumValue<TransactionOpenStatus>(ExecCommand(cmd: "strns", timeout: NonPrintTimeout, resetOnError: false), key: "to", value: out var s))
			{
				status = TransactionOpenStatus.NoneOrUnknown;
				return false;
			}

			status = s;
			return true;
		}

		private List<PosnetCommandParam> ExecCommand(string cmd, uint timeout, bool resetOnError)
		{
			return ExecCommand(cmd, timeout, new List<PosnetCommandParam>(), resetOnError);
		}

		private List<PosnetCommandParam> ExecCommand(string cmd, uint timeout, List<PosnetCommandParam> inputParams, bool resetOnError)
		{
			var cmdInfo = "cmd: " + cmd;
			if(inputParams.Count > 0)
			{
				cmdInfo += $"; input params count={inputParams.Count}";
				foreach(var param in inputParams)
				{
					cmdInfo += " " + param.Name + "=\"" + param.Value + "\"";
				}
			}

			LogInfo("PosnetCashRegister ExecCommand() - " + cmdInfo);

			var outputParams = new List<PosnetCommandParam>();
			// The idle timer sends its text from a pool thread; one request at a time uses the handle.
			lock(deviceLock)
			{
				var request = PosnetDriver.CreateRequest(localDevice, cmd);
				if(request == IntPtr.Zero)
				{
					LogInfo("PosnetCashRegister ExecCommand() - PosnetDriver.CreateRequest() failed");
					CheckLastError(resetOnError);
				}

				// The request is destroyed on success, and also on a DeviceException before it is
				// rethrown.
				try
				{
					foreach(var param in inputParams)
					{
						PosnetDriver.PushRequestParam(request, param.Name, param.Value);
					}

                    // Each stage is checked: posting, waiting up to the timeout, and the request's
                    // own status. A non-zero status is passed to CheckLastError, which throws for
                    // any code other than OK.
                    uint status = PosnetDriver.PostRequest(request, PosReqmode.RmSpool);
                    if (status != 0)
                    {
                        LogInfo($"PosnetCashRegister ExecCommand() - PosnetDriver.PostRequest() Failed with status: {status}");
                        CheckLastError(resetOnError, status);
                    }

                    status = PosnetDriver.WaitForRequestCompleted(request, timeout);
                    if (status != 0)
                    {
                        LogInfo($"PosnetCashRegister ExecCommand() - PosnetDriver.WaitForRequestCompleted() Failed with status: {status}");
                        CheckLastError(resetOnError, status);
                    }

                    status = PosnetDriver.GetRequestStatus(request);
                    if (status != 0)
                    {
                        LogInfo($"PosnetCashRegister ExecCommand() - POS_GetRequestStatus() Failed with status: {status}");
                        CheckLastError(resetOnError, status);
                    }

                    // Reply names and values are read into 255-byte buffers that are reused for
                    // each pair.
                    byte[] bufferName = new byte[255];
					byte[] bufferValue = new byte[255];
					var valuesCount = PosnetDriver.GetResponseValueCount(request);
					for(var i = 0; i < valuesCount; i++)
					{
						var result = PosnetDriver.PopResponseValue(request, bufferName, bufferValue, (uint)bufferName.Length);
						// A non-zero pop result stops reading, keeping the pairs already read.
						if(result != 0)
						{
							break;
						}

						// Names drop every NUL byte. Values keep only the text before the first
						// NUL, since the reused buffer may still hold the tail of a longer earlier
						// value.
						var name = encoding.GetString(bufferName).Replace("\0", "");
						var value = encoding.GetString(bufferValue).Split('\0').Take(1).FirstOrDefault();

						outputParams.Add(new PosnetCommandParam(name, value));
					}
				}
				catch(DeviceException ex)
				{
					LogError("PosnetCashRegister ExecCommand()", ex);
					PosnetDriver.DestroyRequest(request);
					throw;
				}

				PosnetDriver.DestroyRequest(request);
			}

			var outputInfo = $"output params: {outputParams.Count};";
			if(outputParams.Any())
			{
				foreach(var param in outputParams)
				{
					outputInfo += param.Name + "=\"" + param.Value + "\";";
				}
			}
			LogInfo("PosnetCashRegister ExecCommand() - Ok " + outputInfo);

			return outputParams;
		}

		private List<PosnetCommandParam> ExecCommandWithRetry(string cmd, uint timeout, List<PosnetCommandParam> inputParams, bool resetOnError)
		{
			try
			{
				// The first try passes resetOnError false. Only the one driver code tested below
				// gets ResetPrinter and a second try, which uses the caller's flag; any other
				// error is rethrown.
				return ExecCommand(cmd, timeout, inputParams, resetOnError: false);
			}
			catch(DeviceException ex)
			{
				if(ex.InternalErrorCode == 4392974L)
				{
					ResetPrinter();
					return ExecCommand(cmd, timeout, inputParams, resetOnError);
				}

				throw;
			}
		}

		private void ReadVersionInfo()
		{
			LogInfo("PosnetCashRegister ReadVersionInfo()");
			List<PosnetCommandParam> result = ExecCommand(cmd: "sid", timeout: NonPrintTimeout, resetOnError: false);

			Helpers.TryGetStringValue(result, key: "nm", value: out string name);
			Helpers.TryGetStringValue(result, key: "vr", value: out string version);

			LogInfo("PosnetCashRegister ReadVersionInfo() - Device: " + name + " " + version);

			LogInfo("PosnetCashRegister ReadVersionInfo() - Ok");
		}

		private DateTime? ReadDateTime()
		{
			LogInfo("PosnetCashRegister ReadDateTime()");
			var retVal = new DateTime?();
			// The register clock comes as da in the form yyyy-MM-dd;HH:mm. Any other form leaves
			// the result null and is only logged.
			foreach(var result in ExecCommand(cmd: "rtcget", timeout: NonPrintTimeout, resetOnError: false))
			{
				LogInfo("PosnetCashRegister ReadDateTime() - name=" + result.Name + ", value=" + result.Value);
				DateTime dt;
				if(result.Name == "da" && DateTime.TryParseExact(result.Value, "yyyy-MM-dd;HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
				{
					LogInfo("PosnetCashRegister ReadDateTime() - parsed datetime " + result.Value);
					retVal = dt;
				}
			}

			LogInfo("PosnetCashRegister ReadDateTime() - Ok");
			return retVal;
		}

		private void InitCurrentCurrencyCode()
		{
			cashRegisterCurrencyCode = TryReadCurrentCurrency(out var currencyName) ? currencyName : DefaultCurrencyCode;
		}

		private void TryClearDisplay()
		{
			try
			{
				ClearDisplay();
			}
			catch(DeviceException ex)
			{
				LogError("TryClearDisplay error", ex);
			}
		}

		private void ClearDisplay()
		{
			if(_pluginCashRegister.CustomerDisplayChars.Value != null)
			{
				var blankText = new string(' ', (int)_pluginCashRegister.CustomerDisplayChars.Value);
				// Each configured row is overwritten with spaces of the configured width.
				for(int i = 1; i <= _pluginCashRegister.CustomerDisplayRows.Value; i++)
				{
					DisplayTextAt(i, blankText);
				}
			}
		}

		private void DisplayIdleText()
		{
			if(_pluginCashRegister.CustomerDisplayChars.Value == null)
			{
				LogWarn("DisplayIdleText Settings.CustomerDisplayChars.Value == null");
				return;
			}
			var text = Helpers.FormatLineOnCustomerDisplay(_pluginCashRegister.CustomerDisplayIdleText.Value, rightText: string.Empty, maxLineLength: (int)_pluginCashRegister.CustomerDisplayChars.Value);
			var blankText = new string(' ', (int)_pluginCashRegister.CustomerDisplayChars.Value);
			for(int i = 1; i <= _pluginCashRegister.CustomerDisplayRows.Value; i++)
			{
				// The idle text goes on row 1, and the other rows are blanked.
				DisplayTextAt(i, i == 1 ? text : blankText);
			}
		}

		private void DisplayTextAt(int line, string text)
		{
			// The row number goes in no, counted from 1 by every caller shown.
			var cmdParams = new List<PosnetCommandParam>() {
				new PosnetCommandParam("id", "0"),
				new PosnetCommandParam("no", line.ToString()),
				new PosnetCommandParam("ln", text)
			};
			ExecCommand(cmd: "dsptxtline", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: false);
		}

		private bool HasTax(ChequeSale sale, out string error)
		{
			return HasTax(sale.TaxId, sale.Vat, sale.Name, out error);
		}

		private bool HasTax(string taxId, decimal? taxPercent, string name, out string error)
		{
			_log.StartMethod($"taxId is {taxId}, taxPercent is {taxPercent}, name is {name}");
			error = string.Empty;
			// Any non-empty tax id passes. Its value is not matched against the VAT table.
			if(!string.IsNullOrEmpty(taxId))
			{
				_log.FinishMethod();
				return true;
			}

			// The error names the VAT percent and the dish, on two lines.
			var errorText = string.Format(PosnetResources.ErrorVatRateNotSupported, taxPercent);
			error = string.Join("\n", new[] { errorText, PosnetResources.NameOfTheDish + ": " + name });
			_log.DebugError(error);
			return false;
		}

		private string GetPaymentId(ChequePayment cardPayment)
		{
			// The default non-cash flag wins over the register id.
			if(cardPayment.IsDefaultNonCash)
			{
				return DefaultNonCashPaymentNumber;
			}

			foreach(var type in _pluginCashRegister.GetDefaultDeviceSettings().FiscalRegisterPaymentTypes)
			{
				if(type.Id == cardPayment.PaymentRegisterId)
				{
					return type.Id;
				}
			}

			// An unknown register id throws. The return after it is reached only if the message
			// resource is empty.
			PosnetThrow(PosnetResources.ErrorNoncashPaymentRegisterid);
			return DefaultNonCashPaymentNumber;
		}

		private string MoneyToString(decimal sum)
		{
			// Money goes to the printer as whole hundredths, rounded half away from zero. So
			// 12.345 gives 1235, and -0.005 gives -1.
			return ((int)(Math.Round(sum, 2, MidpointRounding.AwayFromZero) * 100)).ToString();
		}

		private void BeginNonFiscal()
		{
			List<PosnetCommandParam> cmdParams = new List<PosnetCommandParam>();
			cmdParams.Add(new PosnetCommandParam("fn", "200"));
			cmdParams.Add(new PosnetCommandParam("fh", "0"));

			ExecCommandWithRetry(cmd: "formstart", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
			// Set only after formstart succeeds, so the error path in PrintNonFiscalDocument ends
			// the form only when one was opened.
			nonFiscalFormOpened = true;
		}

		private void EndNonFiscal()
		{
			List<PosnetCommandParam> cmdParams = new List<PosnetCommandParam>();
			cmdParams.Add(new PosnetCommandParam("fn", "200"));

			ExecCommand(cmd: "formend", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
			// Cleared only after formend succeeds.
			nonFiscalFormOpened = false;
		}

		private void PayInOut(decimal sum, string cashierName, bool isPayIn)
		{
			if(isPayIn)
			{
				LogInfo($"PayInOut(sum={sum}, operation=PayIn)");
			}
			else
			{
				LogInfo($"PosnetCashRegister PosnetCashRegisterPayInOut(sum={sum}, operation=PayOut)");
			}

			// Each cash movement sets the cashier on the printer first. kw is the amount in
			// hundredths, and wp is 1 for a pay-in and 0 for a pay-out.
			SetCashier(cashierName);
			var cmdParams = new List<PosnetCommandParam>()
				{
					new PosnetCommandParam("kw", MoneyToString(sum)),
					new PosnetCommandParam("wp", isPayIn ? "1" : "0"),
				};

			ExecCommandWithRetry(cmd: "cash", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: false);
			LogInfo("PayInOut() - Ok");
		}

		private void StartCustomerDisplayIdleTimer(int timeInMillisec)
		{
			LogInfo("StartCustomerDisplayIdleTimer()");
			// A negative time starts no timer and leaves any running one as it is. Zero uses the
			// 60000 ms default.
			if(timeInMillisec < 0)
			{
				return;
			}

			StartTimer(timeInMillisec == 0 ? DefaultIdleTimeInMillisec : timeInMillisec);
		}

		private void CheckCustomerDisplayEnabled()
		{
			if(!_pluginCashRegister.CustomerDisplayIsEnabled.Value)
			{
				LogWarn("CustomerDisplayIdleTask() - Not configured");
				PosnetThrow(PosnetResources.ErrorFunctionality);
			}
		}
		#region Timer
		private void StartTimer(int timeInMillisec)
		{
			LogInfo("StartTimer");
			lock(deviceLock)
			{
				// The old timer is stopped and disposed before a new one replaces it, so only the
				// latest countdown can fire.
				StopTimer();
				// AutoReset keeps its default, and OnTimer stops the timer on the first tick.
				timer = new System.Timers.Timer(timeInMillisec);
				timer.Elapsed += Timer_Elapsed;
				timer.Start();
			}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread. A timer that was stopped or
		/// replaced meanwhile shows nothing.
		/// </summary>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock(deviceLock)
			{
				if(sender == timer)
				{
					OnTimer();
				}
			}
		}

		private void StopTimer()
		{
			lock(deviceLock)
			{
				// The null-conditional calls let this run when no timer exists, as after an
				// earlier stop.
				timer?.Stop();
				timer?.Close();
				timer?.Dispose();
				timer = null;
			}
		}

		private void OnTimer()
		{
			LogInfo("PosnetCashRegister OnTimer()");
			// The timer is stopped first, so the idle text is shown once per countdown.
			StopTimer();
			DisplayIdleText();
		}
		#endregion

		private decimal GetCashSum()
		{
			LogInfo("PosnetCashRegister GetCashRegisterData.GetCachSum()");
			// The cash sum is cs from scashstate. Whether the lookup succeeded is not checked.
			Helpers.TryGetMoneyValue(ExecCommand(cmd: "scashstate", timeout: NonPrintTimeout, resetOnError: false), key: "cs", value: out decimal retVal);

			return retVal;
		}

		private decimal? GetTotalIncomeSum()
		{
			LogInfo("PosnetCashRegister GetCashRegisterData");

			var resp = ExecCommand(cmd: "stot", timeout: NonPrintTimeout, resetOnError: false);
			PluginContext.Log.DebugInfo("respnse", resp);
			decimal sale;
			decimal saleReverse;
			decimal payout;
			decimal payoutReverse;
			decimal internalPosnetPaymentOperation;
			decimal internalPosnetPaymentOperationReverse;
			decimal internalPosnetPaymentOperationExternal;

			decimal taxSaleA;
			decimal taxSaleB;
			decimal taxSaleC;
			decimal taxSaleD;
			decimal taxSaleE;
			decimal taxSaleF;
			decimal taxSaleG;

			decimal? retVal = null;

			// All fourteen keys must parse, or the result is null. The duplicate check treats a
			// null total as a match.
			if(
				Helpers.TryGetMoneyValue(resp, key: "pa", value: out sale)
				&& Helpers.TryGetMoneyValue(resp, key: "pb", value: out saleReverse)
				&& Helpers.TryGetMoneyValue(resp, key: "pc", value: out payout)
				&& Helpers.TryGetMoneyValue(resp, key: "pd", value: out payoutReverse)
				&& Helpers.TryGetMoneyValue(resp, key: "pe", value: out internalPosnetPaymentOperation)
				&& Helpers.TryGetMoneyValue(resp, key: "pf", value: out internalPosnetPaymentOperationReverse)
				&& Helpers.TryGetMoneyValue(resp, key: "pg", value: out internalPosnetPaymentOperationExternal)
				&& Helpers.TryGetMoneyValue(resp, key: "fa", value: out taxSaleA)
				&& Helpers.TryGetMoneyValue(resp, key: "fb", value: out taxSaleB)
				&& Helpers.TryGetMoneyValue(resp, key: "fc", value: out taxSaleC)
				&& Helpers.TryGetMoneyValue(resp, key: "fd", value: out taxSaleD)
				&& Helpers.TryGetMoneyValue(resp, key: "fe", value: out taxSaleE)
				&& Helpers.TryGetMoneyValue(resp, key: "ff", value: out taxSaleF)
				&& Helpers.TryGetMoneyValue(resp, key: "fg", value: out taxSaleG))
			{
				// The total is a plain sum of all fourteen counters, so it changes whenever any of
				// them moves.
				retVal = sale + saleReverse + payout + payoutReverse + internalPosnetPaymentOperation + internalPosnetPaymentOperationReverse + internalPosnetPaymentOperationExternal +
						 taxSaleA + taxSaleB + taxSaleC + taxSaleD + taxSaleE + taxSaleF + taxSaleG;
			}

			return retVal;
		}

		private string GetCustomerAddress(OrganizationDetailsInfo customerDetails)
		{
			// Non-empty parts are joined with commas, and the leading separators are trimmed. An
			// empty postcode with country A and city B gives "A, B".
			return string.Concat(string.Empty, string.IsNullOrEmpty(customerDetails.FullAddressIndex) ? "" : customerDetails.FullAddressIndex, string.IsNullOrEmpty(customerDetails.FullAddressCountry) ? "" : ", " + customerDetails.FullAddressCountry,
					string.IsNullOrEmpty(customerDetails.FullAddressCity) ? "" : ", " + customerDetails.FullAddressCity, string.IsNullOrEmpty(customerDetails.FullAddressStreet) ? "" : ", " + customerDetails.FullAddressStreet,
						string.IsNullOrEmpty(customerDetails.FullAddressHouse) ? "" : ", " + customerDetails.FullAddressHouse).TrimStart(',', ' ');
		}

		private void SetCashier(string nameCashier)
		{
			// An empty name sends nothing and leaves the cashier already set on the printer.
			if(string.IsNullOrEmpty(nameCashier))
			{
				return;
			}
			var iCashRegisterInfo = PluginContext.Operations.TryGetCashRegisterInfoById(this.DeviceId);
			// cc is the cashier text, and cn is this device's register number from the host's
			// register info.
			var request = new List<PosnetCommandParam>() { new PosnetCommandParam("cc", nameCashier), new PosnetCommandParam("cn", $"{iCashRegisterInfo.Number}") };
			ExecCommandWithRetry(cmd: "ftrcfg", timeout: PrintTimeout, inputParams: request, resetOnError: false);
		}

		
		private string GetCashierInfo(ChequeTask chequeTask)
		{
			_log.StartMethod();
			string cashierInfo;
			// With PrintCashierName on, the name from the task is used. Otherwise the order
			// cashier's code is used, or, when the order or the code is missing, the cashier id as
			// 32 hex digits without dashes.
			if(_pluginCashRegister?.PrintCashierName?.Value ?? false)
			{
				cashierInfo = chequeTask.CashierName;
				_log.FinishMethod(cashierInfo);
				return cashierInfo;
			}
			var order = PluginContext.Operations.TryGetOrderById(chequeTask.OrderId);
			if(order?.Cashier?.Code != null)
			{
				cashierInfo = order.Cashier.Code;
			}
			else
			{
				_log.DebugError("order is null");
				cashierInfo = chequeTask.CashierId.ToString().Replace("-", "");
			}
			_log.FinishMethod(cashierInfo);
			return cashierInfo;
		}

		private string GetCashierInfo(string cashierName, string cashierCode)
		{
			_log.StartMethod();
			// Returns the name when PrintCashierName is on and the code otherwise, including when
			// the setting is missing.
			var cashierInfo = _pluginCashRegister?.PrintCashierName?.Value ?? false ? cashierName : cashierCode;
			_log.FinishMethod(cashierInfo);
			return cashierInfo;
		}

		/// <summary>
		/// One markup line: the element name as Tag, plus its text and attributes. A new item
		/// defaults to the f0 tag.
		/// </summary>
		internal class PrintItem
		{
			public string Tag { get; set; }

			public string Text { get; set; }

			public Dictionary<string, string> Attributes { get; set; }

			public PrintItem(string text)
			{
				Text = text;
				Tag = "f0";
			}
		}

		private List<PrintItem> ParseTextLines(XElement xElement)
		{
			List<PrintItem> printItems = new List<PrintItem>();

			// Only direct child elements are read. Nested elements contribute their text through
			// Value.
			var lines = xElement.Elements();
			foreach(var line in lines)
			{
				var tag = line.Name.LocalName;
				var attributes = line.HasAttributes
					? line.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value)
					: new Dictionary<string, string>();

				var text = line.Value;

				printItems.Add(new PrintItem(text)
				{
					Tag = tag,
					Attributes = attributes
				});
			}

			return printItems;
		}

		private void PrintTextLines(XElement xElement, int linesCounter)
		{
			var printItems = ParseTextLines(xElement);
			foreach(var line in printItems)
			{
				switch(line.Tag)
				{
					case "f0":
					case "f1":
					case "f2":
						// One call prints at most 61 text lines, counted from the value passed in.
						// Other tags do not count toward the limit.
						if(linesCounter > 60)
						{
							return;
						}
						// These lines go into the open receipt footer through trftrln, not through
						// a non-fiscal form.
						PrintTextLine(line, isFiscalChequeAddition: true);
						linesCounter++;
						break;
					case "pagecut":
						LogWarn("pagecut not supported");
						break;
					case LogoTag:
						LogWarn(LogoTag + " not supported");
						break;
					case BarCodeTag:
						LogWarn(BarCodeTag + " not supported");
						break;
					case "qrcode":
						LogWarn("qrcode not supported");
						break;
					default:
						LogWarn("invalid tag: " + line.Tag);
						break;
				}
			}
		}

		private void PrintNonFiscalDocument(XElement xElement)
		{
			bool documentOpened = false;
			var printItems = ParseTextLines(xElement);

			try
			{
				// documentOpened is carried from line to line, so only the first printable line
				// opens a form and pagecut ends it.
				foreach(var line in printItems)
				{
					documentOpened = PrintLine(line, documentOpened);
				}
			}
			catch(DeviceException ex)
			{
				LogError("PrintNonFiscalDocument Error", ex);
				// On error, the form is ended if formstart succeeded, and then the error is
				// rethrown.
				if(nonFiscalFormOpened)
				{
					EndNonFiscal();
				}
				throw;
			}

			// A form still open after the last line is ended here. A document ending in pagecut
			// was already closed.
			if(documentOpened)
			{
				EndNonFiscal();
			}
		}

		private bool PrintLine(PrintItem line, bool documentOpened = true)
		{
			// Begin document if neccessary
			if(line.Tag == "f0"
				|| line.Tag == "f1"
				|| line.Tag == "f2"
				|| line.Tag == BarCodeTag
				|| line.Tag == "qrcode"
				|| line.Tag == LogoTag)
			{
				// A printable tag opens a form only when none is open. Pagecut ends the form, so
				// the next printable line opens a new one.
				if(!documentOpened)
				{
					BeginNonFiscal();
				}

				documentOpened = true;
			}

			if(line.Tag == "pagecut")
			{
				if(documentOpened)
				{
					EndNonFiscal();
				}
				documentOpened = false;
			}
			else if(line.Tag == "f0"
				|| line.Tag == "f1"
				|| line.Tag == "f2")
			{
				PrintTextLine(line);
			}
			else if(line.Tag == BarCodeTag)
			{
				List<PosnetCommandParam> cmdParams = new List<PosnetCommandParam>();
				cmdParams.Add(new PosnetCommandParam("fn", "200"));
				// A 13-character barcode adds bt 1. Other lengths send no bt.
				if(line.Text.Length == 13)
				{
					cmdParams.Add(new PosnetCommandParam("bt", "1"));
				}
				cmdParams.Add(new PosnetCommandParam("bc", line.Text));

				ExecCommand(cmd: "formbarcode", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
			}
			else if(line.Tag == "qrcode")
			{
				PluginContext.Operations.AddWarningMessage(PosnetResources.QrNotSupported, PosnetResources.PluginName, default(TimeSpan?));
				return documentOpened; // QR is not supported, but we don't want to return error, because it my broke printing
			}
			else if(line.Tag == LogoTag)
			{
				PrintLogoNoThrow(line.Text);
			}
			else
			{
				LogWarn("PrintNonFiscalDocument - Font not supported: " + line.Tag);
			}

			return documentOpened;
		}

		private void PrintTextLine(PrintItem line, bool isFiscalChequeAddition = false)
		{
            // An empty line prints as one space. & is doubled before the width check, so the
            // doubled form counts toward the width.
            var lineText = string.IsNullOrEmpty(line.Text) ? " " : line.Text;
			lineText = lineText.Replace("&", "&&");
			if(line.Tag == "f0")
			{
				// Width limits apply to the text only; the font prefix is added after trimming.
				// Example: a 45-character f0 line is cut to 40 when Font0Width is 40.
				if(lineText.Length > font0Width)
				{
					LogWarn($"Line \"{lineText}\" lenght={lineText.Length}, trimming to {font0Width}");
					lineText = lineText.Substring(0, font0Width);
				}
			}
			if(line.Tag == "f1")
			{
				if(lineText.Length > font1Width)
				{
					LogWarn($"Line \"{lineText}\" lenght={lineText.Length}, trimming to {font1Width}");
					lineText = lineText.Substring(0, font1Width);
				}
				lineText = "&b" + lineText; // stands for FontWidth = 2
			}
			if(line.Tag == "f2")
			{
				if(lineText.Length > font2Width)
				{
					LogWarn($"Line \"{lineText}\" lenght={lineText.Length}, trimming to {font2Width}");
					lineText = lineText.Substring(0, font2Width);
				}
				lineText = "&b&h" + lineText; // stands for FontWidth = 2, FontHeight = 2
			}

			List<PosnetCommandParam> cmdParams = new List<PosnetCommandParam>();
			string cmd;
			if(isFiscalChequeAddition)
			{
				// Inside a receipt, lines go out with trftrln and id 25; otherwise they go as
				// formformattedline with fn 200.
				cmdParams.Add(new PosnetCommandParam("id", "25"));
				cmdParams.Add(new PosnetCommandParam("na", lineText));
				cmd = "trftrln";
			}
			else
			{
				cmdParams.Add(new PosnetCommandParam("fn", "200"));
				cmdParams.Add(new PosnetCommandParam("s1", lineText));
				cmd = "formformattedline";
			}

			ExecCommand(cmd: cmd, timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
		}

		private void PrintLogoNoThrow(string logoId)
		{
			try
			{
				List<PosnetCommandParam> cmdParams = new List<PosnetCommandParam>()
				{
					new PosnetCommandParam("fn", "200"), new PosnetCommandParam("no", logoId)
				};
				ExecCommand(cmd: "formimage", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
			}
			catch(DeviceException exception)
			{
				LogError($"CPosnetDriver::PrintLogoNoThrow() - error: {exception.InternalErrorCode}");
				// Only the one code tested here is swallowed and logged as a missing logo id.
				// Other errors are rethrown.
				if(exception.InternalErrorCode == 4394163L)
				{
					LogError("CPosnetDriver::PrintLogoNoThrow() - Logo Id not found: " + logoId);
				}
				else
				{
					throw;
				}
			}
		}

		private string TryGetSectionName(Guid orderId)
		{
			var order = PluginContext.Operations.TryGetOrderById(orderId);
			if(order == null)
			{
				LogError($"Cannot get order {orderId}");
				return null;
			}

			// Collects the section names of all tables, dropping empty names and merging
			// duplicates. When there are several, the first is returned and the rest are only
			// logged.
			var sections = order.Tables
				.Select(t => t?.RestaurantSection?.Name).Where(n => !string.IsNullOrEmpty(n))
				.Distinct().ToList();

			if(sections.Count > 1)
			{
				LogWarn($@"Sections count = {sections.Count}, sections: {sections.Aggregate((s1, s2) => s1 + ", " + s2)}");
			}

			return sections.FirstOrDefault();
		}

		private OrderEntity TryGetOrderState(ChequeTask chequeTask)
		{
			var orderStateEntity = storage.TryGetOrderState(chequeTask.OrderId); 
			
			// For a normal refund with state stored under the order id, the record is looked up
			// again by the order's number, and the result of that second lookup is returned.
			if(!chequeTask.IsPaymentTypeFastReplacement && orderStateEntity != null)
			{
				var order = PluginContext.Operations.TryGetOrderById(chequeTask.OrderId);
				if(order != null)
				{
					 orderStateEntity = storage.TryGetOrderStateByOrderNum(order.Number);
					 return orderStateEntity;
				}
			}
			else
			{
				// For a payment-type replacement, or when no state is stored under the order id,
				// the order number is parsed from the first node of the text after the cheque.
				var textAfterCheque = chequeTask.TextAfterCheque.Markup.FirstNode?.ToString(); 
            
				if(orderStateEntity == null && !string.IsNullOrEmpty(textAfterCheque))
				{
					var orderNumber = GetOrderNumber(textAfterCheque);
					if(orderNumber != null)
					{
						orderStateEntity = storage.TryGetOrderStateByOrderNum(orderNumber.Value);
					}
				}
			}
			return orderStateEntity;
		}

		private int? GetOrderNumber(string text)
		{
			int? retVal = null;
			// The f0 tags are removed, and all remaining digits are joined: <f0>Order 12/3</f0>
			// gives 123. No digits, or more than int can hold, gives null.
			text = text.Replace("<f0>", string.Empty);
			text = text.Replace("</f0>", string.Empty);
			int result;
			if(int.TryParse(new string(text.Where(char.IsDigit).ToArray()), out result))
			{
				retVal = result;
			}

			return retVal;
		}
	}
}
