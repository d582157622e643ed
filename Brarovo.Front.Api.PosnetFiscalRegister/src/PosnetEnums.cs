using Brarovo.Front.Api.Exceptions;
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister
{
    /// <summary>
    /// The uint base and explicit values fix each member's number. Renumbering changes the value
    /// that goes to the register. Value 2 has no member.
    /// </summary>
    internal enum PosnetInterface : uint  // Interfejs portu komunikacyjnego kasy
    {
        PiRs232 = 1,  // Port szeregowy
        PiEthernet = 3 // Kanał ethernetowy
    }

    /// <summary>
    /// PpComSettings goes with PiRs232. PpIp and PpIpPort go with PiEthernet.
    /// </summary>
    internal enum PosnetSettings : uint  // Parametry kasy
    {
        /// <summary>
        /// Konfiguracja portu szeregowego RS232
        /// </summary>
        /// <remarks>
        /// Lancuch ASCII, parametr typu String
        /// Składa się z pól rozdzielonych przecinkami. Kolejność i znaczenie pól jest następujące:
        ///  1.  PORT    – nazwa portu w małych literach (np. com1)
        ///  2.  DATA    - długość słowa danych wyrażona w bitach (5..8)
        ///  3.  STOP    - bit startu („o”) lub stan wysoki linii („h”)
        ///  4.  PARITY  - nieparzysty („o”) lub parzysty („e”)
        ///  5.  BAUD    - szybkość wyrażona w baudach (1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200)
        ///  6.  AUTO    - włącz („y”) lub wyłącz („n”) automatyczne wykrywanie zakończenia ramki odpowiedzi
        ///  7.  STREAM  - tryb pracy portu szeregowego
        /// </remarks>
        PpComSettings = 0x00020001,

        PpIp = 0x00020005, // Konfiguracja połączenia Ethernet – adres IP

        PpIpPort = 0x00020006, // Konfiguracja połączenia Ethernet – numer portu IP

    }

    /// <summary>
    /// A byte base keeps every mode in the 0..3 range.
    /// </summary>
    internal enum PosReqmode : byte  // RM – tryb wykonania zadań zlecanych do kasy
    {
        /// <summary>
        /// SPOOL – zlecanie zadania z umieszczeniem w buforze
        /// </summary>
        RmSpool = 0,

        /// <summary>
        /// IMMEDIATE – zlecanie zadania z ominięciem bufora
        /// </summary>
        RmImmediate = 1,

        /// <summary>
        /// SPOOL_SPECIAL – umieszczenie w buforze specjalnym
        /// </summary>
        RmSpoolSpecial = 2,

        /// <summary>
        /// AUTOCLEAR  – umieszczenie w buforze jednoelementowym córzącym
        /// </summary>
        RmAutoclear = 3
    }

    /// <summary>
    /// More than zero counts as success: PnsEmpty is positive too, and PnsPending means the task
    /// runs later. A check against PnStatusOk alone treats both as errors.
    /// </summary>
    internal enum PosnetStatus: uint
    {
        PnStatusOk = 0x00000000, // Stan pozytywny, zadanie wykonane
        PnStatusOutOfMemory = 0x00000001, // Inicjacja biblioteki nie powiodła się, brak pamięci 


        // Błędy warstwy transmisyjnej
        PnsFrameTooShort = 0x00000002, // Odebrana zbyt krótka ramka odpowiedzi. 
        PnsFramingError = 0x00000003, // Błąd transmisji na porcie szeregowym (zmiana baud rate?)
        PnsCouldNotOpen = 0x00000005, // Próba nawiązania połączenia nie powiodła się (port niedostępny)
        PnsCrcError = 0x00000006, // Błąd sumy kontrolnej ramki odpowiedzi
        PnsIpcError = 0x00000007, // Nie można zainstalować zarządcy cyklicznego
        PnsCommError = 0x00000008, // Ogólny błąd komunikacji

        PnsUsbError = 0x00000009, //Ogólny błąd komunikacji USB

        PnsFtLibImportFail = 0x0000000A, // Nie można załadować biblioteki ftdimpl64.dll

        PnsCouldNotSetupPort = 0x0000000B,
        PnsCouldNotOpen_AccessDenied = 0x0000000C,
        PnsCouldNotOpen_FileNotFound = 0x0000000D,
        PnsSetup_InvalidBaud = 0x0000000E,
        PnsSetup_InvalidData = 0x0000000F,
        PnsSetup_InvalidParity = 0x00000010,
        PnsSetup_InvalidStop = 0x00000011,
        PnsSetup_InvalidHandshake = 0x00000012,
        PnsInvalidState = 0x00000013,
        PnsDevice_Busy = 0x00000014,


        PnsBusy = 0x00000020, // Bufor zadań kasy jest pełny, zadanie nie zlecone


        // Błędy związane z funkcjami WinSocket (gniazda)
        PnsCouldNotOpen_WsaeIntr = 0x00000030,
        PnsCouldNotOpen_WsaeAccess = 0x00000031,
        PnsCouldNotOpen_WsaeInProgress = 0x00000032,
        PnsCouldNotOpen_WsaeDestAddrReq = 0x00000033,
        PnsCouldNotOpen_WsaeAddrInUse = 0x00000034,
        PnsCouldNotOpen_WsaeAddrNotAvail = 0x00000035,
        PnsCouldNotOpen_WsaeNetDown = 0x00000036,
        PnsCouldNotOpen_WsaeNetUnreach = 0x00000037,
        PnsCouldNotOpen_WsaeNetReset = 0x00000038,
        PnsCouldNotOpen_WsaeConnAborted = 0x00000039,
        PnsCouldNotOpen_WsaeConnReset = 0x0000003A,
        PnsCouldNotOpen_WsaeTimedOut = 0x0000003B,
        PnsCouldNotOpen_WsaeConnRefused = 0x0000003C,
        PnsCouldNotOpen_WsaeHostDown = 0x0000003D,
        PnsCouldNotOpen_WsaeHostUnreach = 0x0000003E,
        PnsCouldNotOpen_WsaHostNotFound = 0x0000003F,
        PnsCouldNotOpen_WsaTryAgain = 0x00000040,


        PnsAdvbmp_ReadError = 0x00000070, // Błąd wczytywania bitmapy reklamowej
        PnsAdvbmp_BadSize = 0x00000071, // Bitmapa reklamowa niewłaściwego rozmiaru


        /// <summary>
        /// From here on, members use the 0x0001xxxx band, kept apart from the transport errors
        /// above.
        /// </summary>
        PnsAlready_Completed = 0x00010000, // Polecenie zostało już wcześniej wykonane
        PnsEmpty = 0x00010001, // Stan pozytywny, brak zadania wykonania
        PnsInvalidValue = 0x00010002, // Błędny parametr polecenia zlecanego do kasy
        PnsTimeout = 0x00010003,  // Zadanie wymagające dłuższego oczekwiania w funkcji PAY wykonywane w schedulerze) 
        PnsPending = 0x00010004, // Zadanie będzie wykonywane później lub oczekuje na odpowiedź
        PnsInvalidCommand = 0x00010005, // Nieznane polecenie protokołu PosnetProtocol
        PnsInvalidHandle = 0x00010006, // Nieprawidłowy "uchwyt" urządzenia (nie zainicjowany lub niezgodny z bierząca wersją)
        PnsBufferTooShort = 0x00010007, // Niewystarczający rozmiar bufora wyjściowego
        PnsOutOfRange = 0x00010008, // Wskazanie odpowiedzi poza zakres (za duży bufor wejściowy?)
        PnsInvalidSpoolMode = 0x00010009, // Nieprawidłowa wartość parametru tryby spool
        PnsCancelled = 0x0001000A, // Polecenie anulowane przez bibliotekę


        // Błędy zlecania poleceń do kasy
        PnsInvalid_Param1 = 0x00010101, // Nieprawidłowy parametr nr 1
        PnsInvalid_Param2 = 0x00010102, // Nieprawidłowy parametr nr 2
        PnsInvalid_Param3 = 0x00010103, // Nieprawidłowy parametr nr 3
        PnsInvalid_Param4 = 0x00010104, // Nieprawidłowy parametr nr 4
        PnsInvalid_Param5 = 0x00010105, // Nieprawidłowy parametr nr 5
        PnsInvalid_Param6 = 0x00010106, // Nieprawidłowy parametr nr 6


        // Błędy raportowane przez kasę
        PnsCashRegLow = 0x00430000, // Dolna granica numerów błędów kasy
        PnsCashRegHigh = 0x0043FFFF, // Górna granica numerów błędów kasy

        // Błędy komunikacji z kasą
        PnsCashRegCommLow = 0x00440000, // Dolna granica numerów błędów nadzoru komunikcji z kasą
        PnsCashRegCommHigh = 0x0044FFFF // Górna granica numerów błędów nadzoru komunikcji z kasą

    }
}
