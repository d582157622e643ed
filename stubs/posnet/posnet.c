/*
 * Stand-in for the Posnet native driver (libposcmbth.dll) and the fiscal printer behind it.
 *
 * Built as libposcmbth.so next to the programs that load the plug-in; Mono resolves the
 * plug-in's DllImport("libposcmbth.dll") to it. It exports the POS_* functions that the plug-in
 * calls, opens no real port or socket, and keeps the printer's state (VAT totals, drawer cash,
 * document and session counters, the open document) for the life of the process. Every request
 * and every answer or error is written to the debug file named with POS_SetDebugFileName: that
 * file is the printer's paper tape.
 *
 * Money travels in hundredths ("1250" is 12.50), quantities with three decimals ("2.000").
 * A refusal is a printer error, status 0x00430000 + code; a malformed request is a
 * communication error, status 0x00440000 + code.
 */
#include <ctype.h>
#include <iconv.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

#define PN_OK 0x00000000u
#define PNS_COULD_NOT_OPEN 0x00000005u
#define PNS_SETUP_INVALID_BAUD 0x0000000Eu
#define PNS_WSAE_DEST_ADDR_REQ 0x00000033u
#define PNS_WSAE_ADDR_NOT_AVAIL 0x00000035u
#define PNS_EMPTY 0x00010001u
#define PNS_INVALID_HANDLE 0x00010006u
#define PRINTER_ERROR(code) (0x00430000u + (code))
#define COMM_ERROR(code) (0x00440000u + (code))

enum { IF_RS232 = 1, IF_ETHERNET = 3 };
enum { PP_COM_SETTINGS = 0x00020001, PP_IP = 0x00020005, PP_IP_PORT = 0x00020006 };
enum { DOC_NONE, DOC_RECEIPT, DOC_INVOICE, DOC_PACK, DOC_FORM };

#define RATES 7
#define RATE_EXEMPT 10000
#define RATE_UNUSED 10100
/* VAT rates A..G in hundredths of a percent: 100% marks an exempt rate, 101% an unused one. */
static const long long vat_rates[RATES] = { 2300, 800, 500, 0, RATE_EXEMPT, RATE_UNUSED, RATE_UNUSED };
static const char *const valid_bauds[] = { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" };
/* The only graphic programmed into the printer's memory. */
static const char *const stored_logo = "1";

static struct printer
{
    long long receipt_totals[RATES]; /* the day's receipt sales per VAT rate */
    long long invoice_totals[RATES]; /* the day's invoice sales per VAT rate */
    long long cash;                  /* cash in the drawer */
    int last_document;
    int session;                     /* number of the next daily report */

    /* the open document */
    int document;
    long long lines[RATES];
    long long containers_sold, containers_returned;
    long long paid, change, cash_in, cash_out;
    int payments;
} printer = { .session = 1 };

struct device
{
    uint32_t type;
    uint32_t error;
    uint32_t debug_level;
    char com_settings[128];
    char ip[128];
    char ip_port[32];
    FILE *debug;
    struct local_device { struct device *device; } local;
};

#define MAX_PAIRS 32
struct pair { char *name; char *value; };

struct request
{
    struct device *device;
    char *command;
    struct pair in[MAX_PAIRS];
    int in_count;
    struct pair out[MAX_PAIRS];
    int out_count, popped;
    uint32_t status;
};

/* The error of a call that had no device handle. */
static uint32_t orphan_error;

static void tape(struct device *device, const char *format, ...)
{
    if (device == NULL || device->debug == NULL || device->debug_level == 0)
        return;
    time_t now = time(NULL);
    char stamp[32];
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    fprintf(device->debug, "[%s] ", stamp);
    /* The plug-in's texts come in windows-1250; the tape is written in UTF-8. */
    char line[2048], text[4096];
    va_list args;
    va_start(args, format);
    vsnprintf(line, sizeof line, format, args);
    va_end(args);
    char *in = line, *out = text;
    size_t in_left = strlen(line), out_left = sizeof text - 1;
    iconv_t converter = iconv_open("UTF-8", "CP1250");
    if (converter == (iconv_t)-1 || iconv(converter, &in, &in_left, &out, &out_left) == (size_t)-1)
        fputs(line, device->debug);
    else
    {
        *out = '\0';
        fputs(text, device->debug);
    }
    if (converter != (iconv_t)-1)
        iconv_close(converter);
    fputc('\n', device->debug);
    fflush(device->debug);
}

static const char *param(struct request *request, const char *name)
{
    for (int i = 0; i < request->in_count; i++)
        if (strcmp(request->in[i].name, name) == 0)
            return request->in[i].value;
    return NULL;
}

/* A flag parameter: set when it is "1". */
static int flag(struct request *request, const char *name)
{
    const char *value = param(request, name);
    return value != NULL && strcmp(value, "1") == 0;
}

static void answer(struct request *request, const char *name, const char *format, ...)
{
    if (request->out_count == MAX_PAIRS)
        return;
    char value[256];
    va_list args;
    va_start(args, format);
    vsnprintf(value, sizeof value, format, args);
    va_end(args);
    request->out[request->out_count].name = strdup(name);
    request->out[request->out_count].value = strdup(value);
    request->out_count++;
}

/* A whole number such as "1250" or "-50". */
static int parse_integer(const char *text, long long *value)
{
    char *end;
    if (text == NULL || *text == '\0')
        return 0;
    *value = strtoll(text, &end, 10);
    return *end == '\0';
}

/* A number with up to three decimals after a dot or a comma, in thousandths: "2.000" is 2000. */
static int parse_thousandths(const char *text, long long *value)
{
    long long whole = 0, fraction = 0;
    int digits = 0, negative = 0;
    const char *p = text;
    if (p == NULL || *p == '\0')
        return 0;
    if (*p == '-')
    {
        negative = 1;
        p++;
    }
    if (!isdigit((unsigned char)*p))
        return 0;
    for (; isdigit((unsigned char)*p); p++)
        whole = whole * 10 + (*p - '0');
    if (*p == '.' || *p == ',')
        for (p++; isdigit((unsigned char)*p); p++, digits++)
            if (digits < 3)
                fraction = fraction * 10 + (*p - '0');
    if (*p != '\0')
        return 0;
    for (; digits < 3; digits++)
        fraction *= 10;
    *value = (whole * 1000 + fraction) * (negative ? -1 : 1);
    return 1;
}

/* a / b rounded half away from zero, for b > 0. */
static long long divide_rounded(long long a, long long b)
{
    return a >= 0 ? (a + b / 2) / b : -((-a + b / 2) / b);
}

static void format_money(char *buffer, size_t size, long long hundredths)
{
    long long magnitude = hundredths < 0 ? -hundredths : hundredths;
    snprintf(buffer, size, "%s%lld,%02lld", hundredths < 0 ? "-" : "", magnitude / 100, magnitude % 100);
}

static long long sum_lines(void)
{
    long long sum = 0;
    for (int i = 0; i < RATES; i++)
        sum += printer.lines[i];
    return sum;
}

static void print_totals(struct device *device, const char *title)
{
    char rate[32], receipts[32], invoices[32], cash[32];
    tape(device, "   %s, session %d", title, printer.session);
    for (int i = 0; i < RATES; i++)
    {
        if (vat_rates[i] == RATE_UNUSED)
            continue;
        format_money(rate, sizeof rate, vat_rates[i] == RATE_EXEMPT ? 0 : vat_rates[i]);
        format_money(receipts, sizeof receipts, printer.receipt_totals[i]);
        format_money(invoices, sizeof invoices, printer.invoice_totals[i]);
        tape(device, "   %c %s%%%s: receipts %s, invoices %s", 'A' + i, rate,
             vat_rates[i] == RATE_EXEMPT ? " exempt" : "", receipts, invoices);
    }
    format_money(cash, sizeof cash, printer.cash);
    tape(device, "   cash in drawer %s", cash);
}

#define NEED_MONEY(variable, name)                 \
    long long variable;                            \
    if (!parse_integer(param(request, name), &variable)) \
        return param(request, name) ? COMM_ERROR(3) : COMM_ERROR(2)

static uint32_t start_document(int kind)
{
    memset(printer.lines, 0, sizeof printer.lines);
    printer.containers_sold = printer.containers_returned = 0;
    printer.paid = printer.change = printer.cash_in = printer.cash_out = 0;
    printer.payments = 0;
    printer.document = kind;
    return PN_OK;
}

/* A value of price x quantity, as the printer checks it: "pr" x "il" must give "wa". */
static uint32_t read_value(struct request *request, long long *value, uint32_t mismatch)
{
    long long price, quantity;
    if (!param(request, "pr") || !param(request, "il") || !param(request, "wa"))
        return COMM_ERROR(2);
    if (!parse_integer(param(request, "pr"), &price) || !parse_thousandths(param(request, "il"), &quantity)
        || !parse_integer(param(request, "wa"), value))
        return COMM_ERROR(3);
    if (price <= 0)
        return PRINTER_ERROR(2006);
    if (quantity <= 0)
        return PRINTER_ERROR(2007);
    if (*value != divide_rounded(price * quantity, 1000))
        return PRINTER_ERROR(mismatch);
    return PN_OK;
}

static uint32_t cmd_sid(struct request *request)
{
    answer(request, "nm", "Posnet printer stand-in");
    answer(request, "vr", "1.00");
    return PN_OK;
}

static uint32_t cmd_rtcget(struct request *request)
{
    char date[32];
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y-%m-%d;%H:%M", localtime(&now));
    answer(request, "da", "%s", date);
    return PN_OK;
}

static uint32_t cmd_vatget(struct request *request)
{
    char name[3] = "v?", rate[32];
    for (int i = 0; i < RATES; i++)
    {
        name[1] = (char)('a' + i);
        format_money(rate, sizeof rate, vat_rates[i]);
        answer(request, name, "%s", rate);
    }
    return PN_OK;
}

static uint32_t cmd_currget(struct request *request)
{
    answer(request, "na", "PLN");
    return PN_OK;
}

/* Only a fiscal document is a transaction; a non-fiscal form is not. */
static int transaction_open(void)
{
    return printer.document == DOC_RECEIPT || printer.document == DOC_INVOICE || printer.document == DOC_PACK;
}

static uint32_t cmd_strns(struct request *request)
{
    answer(request, "to", "%d", transaction_open());
    return PN_OK;
}

static uint32_t cmd_scashstate(struct request *request)
{
    answer(request, "cs", "%lld", printer.cash);
    return PN_OK;
}

static uint32_t cmd_stot(struct request *request)
{
    char name[3];
    for (int i = 0; i < RATES; i++)
    {
        snprintf(name, sizeof name, "p%c", 'a' + i);
        answer(request, name, "%lld", printer.receipt_totals[i]);
    }
    for (int i = 0; i < RATES; i++)
    {
        snprintf(name, sizeof name, "f%c", 'a' + i);
        answer(request, name, "%lld", printer.invoice_totals[i]);
    }
    answer(request, "no", "%d", printer.session);
    return PN_OK;
}

static uint32_t cmd_scnt(struct request *request)
{
    answer(request, "nu", "PSN00000001");
    answer(request, "hn", "%d", printer.last_document);
    answer(request, "no", "%d", printer.session);
    return PN_OK;
}

static uint32_t cmd_trinit(struct request *request)
{
    return start_document(DOC_RECEIPT);
}

static uint32_t cmd_trfvinit(struct request *request)
{
    return start_document(DOC_INVOICE);
}

static uint32_t cmd_trpackinit(struct request *request)
{
    return start_document(DOC_PACK);
}

static uint32_t cmd_trline(struct request *request)
{
    long long rate, value, adjustment;
    const char *rate_id = param(request, "vt");
    if (rate_id == NULL)
        return COMM_ERROR(2);
    if (*param(request, "na") == '\0')
        return PRINTER_ERROR(2104);
    if (!parse_integer(rate_id, &rate))
        return COMM_ERROR(3);
    if (rate < 0 || rate >= RATES)
        return PRINTER_ERROR(2701);
    if (vat_rates[rate] == RATE_UNUSED)
        return PRINTER_ERROR(2102);
    uint32_t status = read_value(request, &value, 2802);
    if (status != PN_OK)
        return status;
    if (param(request, "rw"))
    {
        if (!parse_integer(param(request, "rw"), &adjustment))
            return COMM_ERROR(3);
        value += flag(request, "rd") ? -adjustment : adjustment;
        if (value <= 0)
            return PRINTER_ERROR(1985);
    }
    printer.lines[rate] += value;
    return PN_OK;
}

static uint32_t cmd_trpack(struct request *request)
{
    long long value;
    uint32_t status = read_value(request, &value, 2803);
    if (status != PN_OK)
        return status;
    if (flag(request, "ne"))
        printer.containers_returned += value;
    else
        printer.containers_sold += value;
    return PN_OK;
}

/* The amount comes in hundredths ("500") and is spread over the VAT rates. */
static uint32_t cmd_trdiscntsubtot(struct request *request)
{
    if (printer.document != DOC_RECEIPT && printer.document != DOC_INVOICE)
        return PRINTER_ERROR(1991);
    if (param(request, "rd") == NULL)
        return COMM_ERROR(2);
    NEED_MONEY(adjustment, "rw");
    long long total = sum_lines(), spread = 0;
    int discount = flag(request, "rd"), last = -1;
    if (adjustment <= 0 || total <= 0)
        return PRINTER_ERROR(1984);
    if (discount && adjustment >= total)
        return PRINTER_ERROR(1985);
    for (int i = 0; i < RATES; i++)
    {
        if (printer.lines[i] == 0)
            continue;
        long long share = printer.lines[i] * adjustment / total;
        printer.lines[i] += discount ? -share : share;
        spread += share;
        last = i;
    }
    printer.lines[last] += discount ? -(adjustment - spread) : adjustment - spread;
    return PN_OK;
}

static uint32_t cmd_trnipset(struct request *request)
{
    const char *nip = param(request, "ni");
    if (*nip == '\0' || strlen(nip) > 20)
        return PRINTER_ERROR(2031);
    return PN_OK;
}

static uint32_t cmd_trpayment(struct request *request)
{
    long long type;
    NEED_MONEY(value, "wa");
    if (!parse_integer(param(request, "ty"), &type))
        return COMM_ERROR(3);
    if (type < 0 || type == 1 || type > 8)
        return PRINTER_ERROR(2705);
    if (value <= 0)
        return PRINTER_ERROR(1962);
    int is_change = flag(request, "re");
    if (is_change)
        printer.change += value;
    else
        printer.paid += value;
    if (type == 0)
    {
        if (is_change)
            printer.cash_out += value;
        else
            printer.cash_in += value;
    }
    printer.payments++;
    return PN_OK;
}

static uint32_t cmd_trfvnumber(struct request *request)
{
    return *param(request, "nb") == '\0' ? PRINTER_ERROR(2063) : PN_OK;
}

/* A container total given on closing must match the container lines. */
static int containers_match(struct request *request, const char *name, long long containers)
{
    long long declared;
    return param(request, name) == NULL || (parse_integer(param(request, name), &declared) && declared == containers);
}

/*
 * Closes the document: its total and container totals must match its lines and the payments, if
 * any, must cover it.
 */
static uint32_t cmd_trend(struct request *request)
{
    long long lines = sum_lines();
    if (printer.document != DOC_PACK)
    {
        NEED_MONEY(total, "to");
        if (total != lines)
            return PRINTER_ERROR(2008);
    }
    if (!containers_match(request, "op", printer.containers_sold) || !containers_match(request, "om", printer.containers_returned))
        return PRINTER_ERROR(2008);
    if (printer.payments > 0
        && printer.paid - printer.change < lines + printer.containers_sold - printer.containers_returned)
        return PRINTER_ERROR(2054);
    for (int i = 0; i < RATES; i++)
    {
        if (printer.document == DOC_RECEIPT)
            printer.receipt_totals[i] += printer.lines[i];
        else if (printer.document == DOC_INVOICE)
            printer.invoice_totals[i] += printer.lines[i];
    }
    printer.cash += printer.cash_in - printer.cash_out;
    printer.last_document++;
    printer.document = DOC_NONE;
    return PN_OK;
}

static uint32_t cmd_trcancel(struct request *request)
{
    if (transaction_open())
        printer.document = DOC_NONE;
    return PN_OK;
}

static uint32_t cmd_formstart(struct request *request)
{
    return start_document(DOC_FORM);
}

static uint32_t cmd_formbarcode(struct request *request)
{
    return *param(request, "bc") == '\0' ? PRINTER_ERROR(2063) : PN_OK;
}

static uint32_t cmd_formimage(struct request *request)
{
    return strcmp(param(request, "no"), stored_logo) == 0 ? PN_OK : PRINTER_ERROR(3251);
}

/* With nothing open there is nothing to end. */
static uint32_t cmd_formend(struct request *request)
{
    if (transaction_open())
        return PRINTER_ERROR(2060);
    printer.document = DOC_NONE;
    return PN_OK;
}

static uint32_t cmd_cash(struct request *request)
{
    NEED_MONEY(sum, "kw");
    if (sum <= 0)
        return PRINTER_ERROR(400);
    if (flag(request, "wp"))
        printer.cash += sum;
    else if (sum > printer.cash)
        return PRINTER_ERROR(503);
    else
        printer.cash -= sum;
    return PN_OK;
}

static uint32_t cmd_shiftrep(struct request *request)
{
    print_totals(request->device, "X report");
    return PN_OK;
}

static uint32_t cmd_dailyrep(struct request *request)
{
    int year, month, day;
    char rest;
    if (sscanf(param(request, "da"), "%4d-%2d-%2d%c", &year, &month, &day, &rest) != 3 || month < 1 || month > 12 || day < 1 || day > 31)
        return PRINTER_ERROR(2024);
    print_totals(request->device, "Z report");
    memset(printer.receipt_totals, 0, sizeof printer.receipt_totals);
    memset(printer.invoice_totals, 0, sizeof printer.invoice_totals);
    printer.session++;
    return PN_OK;
}

#define ANY_STATE 0
#define OPEN(kind) (1 << (kind))

/*
 * Each command with the documents one of which it needs open (ANY_STATE: it runs in any state;
 * OPEN(DOC_NONE): it starts a printout, so nothing may be open) and a parameter it cannot do
 * without, both checked before it runs; a command with no function only prints what it is given.
 */
static const struct command
{
    const char *name;
    int documents;
    const char *needs;
    uint32_t (*run)(struct request *);
} commands[] = {
    { "sid", ANY_STATE, NULL, cmd_sid },
    { "rtcget", ANY_STATE, NULL, cmd_rtcget },
    { "vatget", ANY_STATE, NULL, cmd_vatget },
    { "currget", ANY_STATE, NULL, cmd_currget },
    { "strns", ANY_STATE, NULL, cmd_strns },
    { "scashstate", ANY_STATE, NULL, cmd_scashstate },
    { "stot", ANY_STATE, NULL, cmd_stot },
    { "scnt", ANY_STATE, NULL, cmd_scnt },
    { "ftrcfg", ANY_STATE, "cc", NULL },
    { "trinit", OPEN(DOC_NONE), NULL, cmd_trinit },
    { "trfvinit", OPEN(DOC_NONE), NULL, cmd_trfvinit },
    { "trpackinit", OPEN(DOC_NONE), NULL, cmd_trpackinit },
    { "trline", OPEN(DOC_RECEIPT) | OPEN(DOC_INVOICE), "na", cmd_trline },
    { "trpack", OPEN(DOC_RECEIPT) | OPEN(DOC_INVOICE) | OPEN(DOC_PACK), NULL, cmd_trpack },
    { "trdiscntsubtot", ANY_STATE, "rw", cmd_trdiscntsubtot },
    { "trnipset", OPEN(DOC_RECEIPT), "ni", cmd_trnipset },
    { "trpayment", OPEN(DOC_RECEIPT), "ty", cmd_trpayment },
    { "trfvbuyer", OPEN(DOC_INVOICE), "ni", NULL },
    { "trfvnumber", OPEN(DOC_INVOICE), "nb", cmd_trfvnumber },
    { "trfvfreedata", OPEN(DOC_INVOICE), "tx", NULL },
    { "trfvcashmet", OPEN(DOC_INVOICE), "cm", NULL },
    { "trend", OPEN(DOC_RECEIPT) | OPEN(DOC_INVOICE) | OPEN(DOC_PACK), NULL, cmd_trend },
    { "trftrln", ANY_STATE, "na", NULL },
    { "trftrend", ANY_STATE, NULL, NULL },
    { "trcancel", ANY_STATE, NULL, cmd_trcancel },
    { "formstart", OPEN(DOC_NONE), NULL, cmd_formstart },
    { "formformattedline", OPEN(DOC_FORM), "s1", NULL },
    { "formbarcode", OPEN(DOC_FORM), "bc", cmd_formbarcode },
    { "formimage", OPEN(DOC_FORM), "no", cmd_formimage },
    { "formend", ANY_STATE, NULL, cmd_formend },
    { "cash", OPEN(DOC_NONE), "wp", cmd_cash },
    { "shiftrep", OPEN(DOC_NONE), NULL, cmd_shiftrep },
    { "dailyrep", OPEN(DOC_NONE), "da", cmd_dailyrep },
    { "dsptxtline", ANY_STATE, "ln", NULL },
    { "opendrwr", ANY_STATE, NULL, NULL },
};

static uint32_t run(struct request *request)
{
    for (size_t i = 0; i < sizeof commands / sizeof *commands; i++)
    {
        const struct command *command = &commands[i];
        if (strcmp(command->name, request->command) != 0)
            continue;
        if (command->needs != NULL && param(request, command->needs) == NULL)
            return COMM_ERROR(2);
        if (command->documents == OPEN(DOC_NONE) && printer.document != DOC_NONE)
            return PRINTER_ERROR(2062);
        if (command->documents != ANY_STATE && !(command->documents & OPEN(printer.document)))
            return PRINTER_ERROR(printer.document == DOC_NONE ? 2064 : 2060);
        return command->run != NULL ? command->run(request) : PN_OK;
    }
    return COMM_ERROR(1);
}

static void log_pairs(struct device *device, const char *prefix, const char *command, struct pair *pairs, int count)
{
    char line[2048];
    size_t used = (size_t)snprintf(line, sizeof line, "%s %s", prefix, command);
    for (int i = 0; i < count && used < sizeof line; i++)
        used += (size_t)snprintf(line + used, sizeof line - used, " %s=\"%s\"", pairs[i].name, pairs[i].value);
    tape(device, "%s", line);
}

/* Checks the settings of the handle's interface as the driver does before it opens a port. */
static uint32_t check_settings(struct device *device)
{
    if (device->type == IF_RS232)
    {
        char settings[128], *port, *baud;
        snprintf(settings, sizeof settings, "%s", device->com_settings);
        port = strtok(settings, ",");
        baud = strtok(NULL, ",");
        if (port == NULL || strncasecmp(port, "com", 3) != 0 || atoi(port + 3) < 1)
            return PNS_COULD_NOT_OPEN;
        for (size_t i = 0; baud != NULL && i < sizeof valid_bauds / sizeof *valid_bauds; i++)
            if (strcmp(baud, valid_bauds[i]) == 0)
                return PN_OK;
        return PNS_SETUP_INVALID_BAUD;
    }
    long long port;
    if (device->ip[0] == '\0')
        return PNS_WSAE_DEST_ADDR_REQ;
    if (!parse_integer(device->ip_port, &port) || port < 1 || port > 65535)
        return PNS_WSAE_ADDR_NOT_AVAIL;
    return PN_OK;
}

EXPORT int POS_GetLibraryVersion(void)
{
    return 0x01000000;
}

EXPORT void *POS_CreateDeviceHandle(uint32_t type)
{
    if (type != IF_RS232 && type != IF_ETHERNET)
    {
        orphan_error = PNS_INVALID_HANDLE;
        return NULL;
    }
    struct device *device = calloc(1, sizeof *device);
    device->type = type;
    device->local.device = device;
    return device;
}

EXPORT uint32_t POS_SetDeviceParam(void *handle, uint32_t code, const char *value)
{
    struct device *device = handle;
    if (device == NULL)
        return PN_OK;
    if (code == PP_COM_SETTINGS)
        snprintf(device->com_settings, sizeof device->com_settings, "%s", value);
    else if (code == PP_IP)
        snprintf(device->ip, sizeof device->ip, "%s", value);
    else if (code == PP_IP_PORT)
        snprintf(device->ip_port, sizeof device->ip_port, "%s", value);
    device->error = PN_OK;
    return PN_OK;
}

EXPORT void POS_SetDebugLevel(void *handle, uint32_t level)
{
    if (handle != NULL)
        ((struct device *)handle)->debug_level = level;
}

/* A trailing '+' on the name appends to the file instead of starting it anew. */
EXPORT void POS_SetDebugFileName(void *handle, const char *name)
{
    struct device *device = handle;
    char path[1024];
    if (device == NULL)
        return;
    snprintf(path, sizeof path, "%s", name);
    size_t length = strlen(path);
    int append = length > 0 && path[length - 1] == '+';
    if (append)
        path[length - 1] = '\0';
    if (device->debug != NULL)
        fclose(device->debug);
    device->debug = fopen(path, append ? "a" : "w");
}

EXPORT void *POS_OpenDevice(void *handle)
{
    struct device *device = handle;
    if (device == NULL)
    {
        orphan_error = PNS_INVALID_HANDLE;
        return NULL;
    }
    char target[160];
    if (device->type == IF_RS232)
        snprintf(target, sizeof target, "%s", device->com_settings);
    else
        snprintf(target, sizeof target, "%s:%s", device->ip, device->ip_port);
    device->error = check_settings(device);
    if (device->error != PN_OK)
    {
        tape(device, "open %s: ERROR 0x%08X", target, device->error);
        return NULL;
    }
    tape(device, "open %s", target);
    return &device->local;
}

EXPORT uint32_t POS_CloseDevice(void *local)
{
    if (local != NULL)
        tape(((struct local_device *)local)->device, "close");
    return PN_OK;
}

EXPORT uint32_t POS_DestroyDeviceHandle(void *handle)
{
    struct device *device = handle;
    if (device != NULL)
    {
        if (device->debug != NULL)
            fclose(device->debug);
        free(device);
    }
    return PN_OK;
}

EXPORT uint32_t POS_GetError(void *handle)
{
    return handle != NULL ? ((struct device *)handle)->error : orphan_error;
}

EXPORT void *POS_CreateRequest(void *local, const char *command)
{
    if (local == NULL)
    {
        orphan_error = PNS_INVALID_HANDLE;
        return NULL;
    }
    struct request *request = calloc(1, sizeof *request);
    request->device = ((struct local_device *)local)->device;
    request->command = strdup(command);
    return request;
}

EXPORT uint32_t POS_PushRequestParam(void *handle, const char *name, const char *value)
{
    struct request *request = handle;
    if (request == NULL)
        return PNS_INVALID_HANDLE;
    if (request->in_count == MAX_PAIRS)
        return COMM_ERROR(10);
    request->in[request->in_count].name = strdup(name);
    request->in[request->in_count].value = strdup(value);
    request->in_count++;
    return PN_OK;
}

/* Runs the command against the printer at once; its status waits for WaitForRequestCompleted. */
EXPORT uint32_t POS_PostRequest(void *handle, uint8_t mode)
{
    struct request *request = handle;
    if (request == NULL)
        return PNS_INVALID_HANDLE;
    log_pairs(request->device, ">>", request->command, request->in, request->in_count);
    request->status = run(request);
    if (request->status == PN_OK)
        log_pairs(request->device, "<< OK", request->command, request->out, request->out_count);
    else
        tape(request->device, "<< ERROR %s 0x%08X", request->command, request->status);
    return PN_OK;
}

EXPORT uint32_t POS_WaitForRequestCompleted(void *handle, uint32_t timeout)
{
    return handle != NULL ? ((struct request *)handle)->status : PNS_INVALID_HANDLE;
}

EXPORT uint32_t POS_GetRequestStatus(void *handle)
{
    return handle != NULL ? ((struct request *)handle)->status : PNS_INVALID_HANDLE;
}

EXPORT int POS_GetResponseValueCount(void *handle)
{
    return handle != NULL ? ((struct request *)handle)->out_count : 0;
}

EXPORT uint32_t POS_PopResponseValue(void *handle, char *name, char *value, uint32_t length)
{
    struct request *request = handle;
    if (request == NULL)
        return PNS_INVALID_HANDLE;
    if (request->popped == request->out_count || length == 0)
        return PNS_EMPTY;
    struct pair *pair = &request->out[request->popped++];
    snprintf(name, length, "%s", pair->name);
    snprintf(value, length, "%s", pair->value);
    return PN_OK;
}

EXPORT uint32_t POS_DestroyRequest(void *handle)
{
    struct request *request = handle;
    if (request == NULL)
        return PNS_INVALID_HANDLE;
    for (int i = 0; i < request->in_count; i++)
    {
        free(request->in[i].name);
        free(request->in[i].value);
    }
    for (int i = 0; i < request->out_count; i++)
    {
        free(request->out[i].name);
        free(request->out[i].value);
    }
    free(request->command);
    free(request);
    return PN_OK;
}
