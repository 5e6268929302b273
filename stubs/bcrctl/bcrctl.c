/*
 * Stand-in for the handheld's barcode reader and its driver, bcrctl.dll, for Linux.
 * It exports every entry point that the library's DllImports name, with the signatures that .NET
 * marshals on Linux (bool as a 4-byte BOOL, string as UTF-8, StringBuilder as a char buffer with
 * its length beside it). Its state is one BCR_SETTINGS block, laid out as the driver's, and each
 * single call reads or writes its own field there. A scan reads the next label from a labels
 * file and broadcasts WM_BCR_SCAN_NOTIFY through the coredll.dll stand-in (stubs/coredll).
 *
 * Labels file: the one that BCRCTL_LABELS names, else bcrctl-labels.txt in the current folder;
 * one label a line, its code id (the CodeIdTypes number, in decimal), one space, then the data.
 * Labels are read in order; a file written anew is read again from its top.
 */
#include <iconv.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <uchar.h>

typedef int BOOL;
#define TRUE 1
#define FALSE 0

#define MAX_PATH 260
#define MAX_CODES 20
#define MAX_COMMANDS 256
#define BCR_TRIGGER_ENABLE 1
#define BCR_MODULE_CMOS 2
#define BCR_STATUS_GOOD 2
#define BCR_STATUS_TIMEOUT 4
#define BCR_STATUS_ABORT 6
#define WM_BCR_SCAN_NOTIFY 0x87E0
#define HWND_BROADCAST ((void *)0xFFFF)
#define SNAP_WIDTH 64
#define SNAP_HEIGHT 48

extern intptr_t SendMessageW(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam);

#pragma pack(push, 4)
typedef struct {
	uint32_t dwReadMode;
	uint32_t dwReadTime;
	uint32_t dwMargin;
	uint32_t dwRedundancy;
	uint32_t dwNegativeBarcode;
	uint32_t dwScanAngle;
} BCR_READ_OPTIONS;

typedef struct {
	uint32_t dwSize;
	uint32_t dwValidFields;
	uint64_t ReadableCodes;
} BCR_READABLE_CODES;

typedef struct {
	uint32_t Symbology;
	uint32_t dwMode;
	uint32_t dwCheckDigit;
	uint32_t dwTransmitCD;
	uint32_t dwTransmitSTSP;
	uint32_t dwSpecialOptions;
	uint32_t dwReserved;
} BCR_CODE_OPTIONS;

typedef struct {
	uint32_t dwPowerStatus;
	uint32_t dwTriggerKeyState;
	uint32_t dwTriggerKey;
	uint32_t dwOutputMode;
	uint32_t dwBuzzerVolume;
	uint16_t szBeepFile[MAX_PATH];
	uint32_t dwVibratorState;
	uint32_t dwSuffixChar;
	BCR_READ_OPTIONS ReadOptions;
	BCR_READABLE_CODES ReadableCode;
	BCR_CODE_OPTIONS CodeOptions[MAX_CODES];
	uint16_t szAdditonalCommands[MAX_COMMANDS];
} BCR_SETTINGS;
#pragma pack(pop)

_Static_assert(offsetof(BCR_SETTINGS, ReadOptions) == 548, "ReadOptions at 548");
_Static_assert(offsetof(BCR_SETTINGS, CodeOptions) == 588, "CodeOptions at 588");
_Static_assert(sizeof(BCR_SETTINGS) == 1660, "the settings block is 1660 bytes");

static BCR_SETTINGS g_Settings;
static BCR_SETTINGS g_StartupSettings;
static char g_szCommandConfigFile[MAX_PATH * 4];

/* The last scan: its data (in the labels file's line buffer), length, code id and status. */
static BOOL g_bTriggerHeld;
static BOOL g_bHasData;
static uint32_t g_dwLastStatus;
static uint32_t g_dwCodeType;
static size_t g_cbData;
static char *g_pLine;
static size_t g_cbLine;
static size_t g_dwDataOffset;

/* Where reading of the labels file stands, and which file that was. */
static struct stat g_stLabels;
static long g_lLabelsPos;

__attribute__((constructor)) static void Startup(void)
{
	static const char16_t szBeepFile[] = u"\\Windows\\beep.wav";
	int i;

	g_StartupSettings.dwTriggerKeyState = BCR_TRIGGER_ENABLE;
	g_StartupSettings.dwTriggerKey = 0x0003;	/* TRIGGER_SIDE_LEFT | TRIGGER_SIDE_RIGHT */
	g_StartupSettings.dwOutputMode = 1;		/* BUFFER */
	g_StartupSettings.dwBuzzerVolume = 2;		/* MIDDLE */
	memcpy(g_StartupSettings.szBeepFile, szBeepFile, sizeof szBeepFile);
	g_StartupSettings.dwSuffixChar = 0x0D;
	g_StartupSettings.ReadOptions.dwReadTime = 5;
	g_StartupSettings.ReadOptions.dwMargin = 7;
	g_StartupSettings.ReadOptions.dwNegativeBarcode = 1;
	g_StartupSettings.ReadableCode.dwSize = sizeof(BCR_READABLE_CODES);
	g_StartupSettings.ReadableCode.ReadableCodes = 0x00080049;	/* UPC, EAN, Code39, Code128 */
	for (i = 0; i < MAX_CODES; i++)
		g_StartupSettings.CodeOptions[i].Symbology = i;
	g_Settings = g_StartupSettings;
}

/* Converts a NUL-terminated string between encodings, NUL included; fails when out is too small. */
static BOOL Convert(const char *to, const char *from, const void *in, size_t cbIn, void *out, size_t cbOut)
{
	iconv_t cd = iconv_open(to, from);
	char *pIn = (char *)in, *pOut = out;
	size_t r;

	if (cd == (iconv_t)-1)
		return FALSE;
	r = iconv(cd, &pIn, &cbIn, &pOut, &cbOut);
	iconv_close(cd);
	return r != (size_t)-1;
}

static BOOL FromUtf16(const uint16_t *sz, size_t cchMax, char *out, uint32_t cbOut)
{
	size_t cch = 0;

	if (out == NULL)
		return FALSE;
	while (cch < cchMax - 1 && sz[cch] != 0)
		cch++;
	if (cbOut == 0 || !Convert("UTF-8", "UTF-16LE", sz, (cch + 1) * 2, out, cbOut)) {
		if (cbOut != 0)
			out[0] = '\0';
		return FALSE;
	}
	return TRUE;
}

/* Keeps the old string when the new one does not fit. */
static BOOL ToUtf16(const char *in, uint16_t *sz, size_t cchMax)
{
	uint16_t tmp[MAX_PATH] = { 0 };

	if (in == NULL || cchMax > MAX_PATH || !Convert("UTF-16LE", "UTF-8", in, strlen(in) + 1, tmp, cchMax * 2))
		return FALSE;
	memcpy(sz, tmp, cchMax * 2);
	return TRUE;
}

static BOOL CopyOut(char *out, uint32_t cbOut, const char *sz)
{
	if (out == NULL || strlen(sz) >= cbOut)
		return FALSE;
	strcpy(out, sz);
	return TRUE;
}

static BOOL GetValue(uint32_t *p, uint32_t value)
{
	if (p == NULL)
		return FALSE;
	*p = value;
	return TRUE;
}

BOOL BCRPowerOn(void) { g_Settings.dwPowerStatus = 1; return TRUE; }
BOOL BCRPowerOff(void) { g_Settings.dwPowerStatus = 0; return TRUE; }

BOOL BCRGetPowerStatus(BOOL *powerStatus)
{
	return GetValue((uint32_t *)powerStatus, g_Settings.dwPowerStatus != 0);
}

BOOL BCREnableTriggerKey(void) { g_Settings.dwTriggerKeyState = BCR_TRIGGER_ENABLE; return TRUE; }
BOOL BCRDisableTriggerKey(void) { g_Settings.dwTriggerKeyState = 0; return TRUE; }
BOOL BCRGetTriggerKeyStatus(uint32_t *p) { return GetValue(p, g_Settings.dwTriggerKeyState); }
BOOL BCRGetTriggerKey(uint32_t *p) { return GetValue(p, g_Settings.dwTriggerKey); }
BOOL BCRSetTriggerKey(uint32_t triggers) { g_Settings.dwTriggerKey = triggers; return TRUE; }
BOOL BCRGetOutputMode(uint32_t *p) { return GetValue(p, g_Settings.dwOutputMode); }
BOOL BCRSetOutputMode(uint32_t dwOutputMode) { g_Settings.dwOutputMode = dwOutputMode; return TRUE; }
BOOL BCRGetVibrationTime(uint32_t *p) { return GetValue(p, g_Settings.dwVibratorState); }
BOOL BCRSetVibrationTime(uint32_t dwVibrationTime) { g_Settings.dwVibratorState = dwVibrationTime; return TRUE; }
BOOL BCRGetModuleType(uint32_t *p) { return GetValue(p, BCR_MODULE_CMOS); }

/* A null buffer gives only the volume. */
BOOL BCRGetBuzzerStatus(uint32_t *lpdwBuzzerVolume, char *lpBeepFile, uint32_t dwFilePathLength)
{
	if (!GetValue(lpdwBuzzerVolume, g_Settings.dwBuzzerVolume))
		return FALSE;
	return lpBeepFile == NULL || FromUtf16(g_Settings.szBeepFile, MAX_PATH, lpBeepFile, dwFilePathLength);
}

/* A null file keeps the file. */
BOOL BCRSetBuzzerStatus(uint32_t dwBuzzerVolume, const char *lpBeepFile)
{
	if (lpBeepFile != NULL && !ToUtf16(lpBeepFile, g_Settings.szBeepFile, MAX_PATH))
		return FALSE;
	g_Settings.dwBuzzerVolume = dwBuzzerVolume;
	return TRUE;
}

BOOL BCRGetSuffix(uint8_t *pVk)
{
	if (pVk == NULL)
		return FALSE;
	*pVk = (uint8_t)g_Settings.dwSuffixChar;
	return TRUE;
}

BOOL BCRSetSuffix(uint8_t vk) { g_Settings.dwSuffixChar = vk; return TRUE; }
BOOL BCRGetSuffixChar(uint32_t *p) { return GetValue(p, g_Settings.dwSuffixChar); }
BOOL BCRSetSuffixChar(uint32_t dwSuffix) { g_Settings.dwSuffixChar = dwSuffix; return TRUE; }

BOOL BCRGetReadMode(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwReadMode); }
BOOL BCRSetReadMode(uint32_t v) { g_Settings.ReadOptions.dwReadMode = v; return TRUE; }
BOOL BCRGetReadTimeOption(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwReadTime); }
BOOL BCRSetReadTimeOption(uint32_t v) { g_Settings.ReadOptions.dwReadTime = v; return TRUE; }
BOOL BCRGetMarginCheck(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwMargin); }
BOOL BCRSetMarginCheck(uint32_t v) { g_Settings.ReadOptions.dwMargin = v; return TRUE; }
BOOL BCRGetRedundancy(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwRedundancy); }
BOOL BCRSetRedundancy(uint32_t v) { g_Settings.ReadOptions.dwRedundancy = v; return TRUE; }
BOOL BCRGetNegativeBarcode(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwNegativeBarcode); }
BOOL BCRSetNegativeBarcode(uint32_t v) { g_Settings.ReadOptions.dwNegativeBarcode = v; return TRUE; }
BOOL BCRGetScanAngle(uint32_t *p) { return GetValue(p, g_Settings.ReadOptions.dwScanAngle); }
BOOL BCRSetScanAngle(uint32_t v) { g_Settings.ReadOptions.dwScanAngle = v; return TRUE; }

BOOL BCRGetReadableCode(BCR_READABLE_CODES *pReadableCodes)
{
	if (pReadableCodes == NULL)
		return FALSE;
	pReadableCodes->ReadableCodes = g_Settings.ReadableCode.ReadableCodes;
	return TRUE;
}

BOOL BCRSetReadableCode(const BCR_READABLE_CODES *pReadableCodes)
{
	if (pReadableCodes == NULL)
		return FALSE;
	g_Settings.ReadableCode.ReadableCodes = pReadableCodes->ReadableCodes;
	return TRUE;
}

/* The caller's Symbology picks the entry. */
BOOL BCRGetCodeOptions(BCR_CODE_OPTIONS *CodeOptions)
{
	if (CodeOptions == NULL || CodeOptions->Symbology >= MAX_CODES)
		return FALSE;
	*CodeOptions = g_Settings.CodeOptions[CodeOptions->Symbology];
	return TRUE;
}

BOOL BCRSetCodeOptions(const BCR_CODE_OPTIONS *CodeOptions)
{
	if (CodeOptions == NULL || CodeOptions->Symbology >= MAX_CODES)
		return FALSE;
	g_Settings.CodeOptions[CodeOptions->Symbology] = *CodeOptions;
	return TRUE;
}

BOOL BCRGetSettings(BCR_SETTINGS *lpSettingsData)
{
	if (lpSettingsData == NULL)
		return FALSE;
	*lpSettingsData = g_Settings;
	return TRUE;
}

BOOL BCRSetSettings(const BCR_SETTINGS *lpSettingsData)
{
	if (lpSettingsData == NULL)
		return FALSE;
	g_Settings = *lpSettingsData;
	return TRUE;
}

BOOL BCRSetDefault(void) { g_Settings = g_StartupSettings; return TRUE; }

BOOL BCRSendCommand(const char *lpOptionsString)
{
	return ToUtf16(lpOptionsString, g_Settings.szAdditonalCommands, MAX_COMMANDS);
}

BOOL BCRReceiveCommand(char *lpOptionsString, uint32_t dwOptionsStringLength)
{
	return FromUtf16(g_Settings.szAdditonalCommands, MAX_COMMANDS, lpOptionsString, dwOptionsStringLength);
}

BOOL BCRSetCommandConfigFilePath(const char *lpszCommandConfigFile)
{
	if (lpszCommandConfigFile == NULL || strlen(lpszCommandConfigFile) >= sizeof g_szCommandConfigFile)
		return FALSE;
	strcpy(g_szCommandConfigFile, lpszCommandConfigFile);
	return TRUE;
}

BOOL BCRGetCommandConfigFilePath(char *lpszCommandConfigFile, uint32_t dwFilePathLength)
{
	return CopyOut(lpszCommandConfigFile, dwFilePathLength, g_szCommandConfigFile);
}

BOOL BCRGetDriverVersion(char *p, uint32_t cb) { return CopyOut(p, cb, "1.0.0 (stand-in driver)"); }
BOOL BCRGetFirmwareVersion(char *p, uint32_t cb) { return CopyOut(p, cb, "1.0.0 (stand-in firmware)"); }
BOOL BCRGetLibraryVersion(char *p, uint32_t cb) { return CopyOut(p, cb, "1.0.0 (stand-in library)"); }

static BOOL SameFile(const struct stat *a, const struct stat *b)
{
	return a->st_dev == b->st_dev && a->st_ino == b->st_ino && a->st_size == b->st_size
		&& a->st_mtim.tv_sec == b->st_mtim.tv_sec && a->st_mtim.tv_nsec == b->st_mtim.tv_nsec
		&& a->st_ctim.tv_sec == b->st_ctim.tv_sec && a->st_ctim.tv_nsec == b->st_ctim.tv_nsec;
}

/* Reads the next label of the labels file into the scan's data; FALSE when none is left. */
static BOOL ReadNextLabel(void)
{
	const char *szPath = getenv("BCRCTL_LABELS");
	struct stat st;
	FILE *f;
	char *pEnd;
	unsigned long id;
	BOOL bFound = FALSE;

	if (szPath == NULL || *szPath == '\0')
		szPath = "bcrctl-labels.txt";
	f = fopen(szPath, "r");
	if (f == NULL)
		return FALSE;
	if (fstat(fileno(f), &st) != 0) {
		fclose(f);
		return FALSE;
	}
	if (!SameFile(&st, &g_stLabels)) {
		g_stLabels = st;
		g_lLabelsPos = 0;
	}
	if (fseek(f, g_lLabelsPos, SEEK_SET) == 0) {
		while (!bFound && getline(&g_pLine, &g_cbLine, f) > 0) {
			id = strtoul(g_pLine, &pEnd, 10);
			if (pEnd == g_pLine || *pEnd != ' ')
				continue;
			g_dwCodeType = (uint32_t)id;
			g_dwDataOffset = (size_t)(pEnd + 1 - g_pLine);
			g_cbData = strcspn(pEnd + 1, "\r\n");
			bFound = TRUE;
		}
		g_lLabelsPos = ftell(f);
	}
	fclose(f);
	return bFound;
}

BOOL BCRTriggerPress(void)
{
	if (!g_Settings.dwPowerStatus)
		return FALSE;
	g_bTriggerHeld = TRUE;
	g_bHasData = ReadNextLabel();
	g_dwLastStatus = g_bHasData ? BCR_STATUS_GOOD : BCR_STATUS_TIMEOUT;
	SendMessageW(HWND_BROADCAST, WM_BCR_SCAN_NOTIFY, 0, 0);
	return TRUE;
}

BOOL BCRTriggerRelease(void) { g_bTriggerHeld = FALSE; return TRUE; }

BOOL BCRAbortScan(void)
{
	if (!g_bTriggerHeld)
		return FALSE;
	g_dwLastStatus = BCR_STATUS_ABORT;
	return TRUE;
}

BOOL BCRClearBuffer(void) { g_bHasData = FALSE; return TRUE; }
BOOL BCRGetLastReadEventStatus(uint32_t *Status) { return GetValue(Status, g_dwLastStatus); }

/* On input Length is the buffer's size; on output, the data's. */
BOOL BCRGetBarcode(uint8_t *DecodeData, uint32_t *Length, uint32_t *CodeType)
{
	if (!g_bHasData || DecodeData == NULL || Length == NULL || CodeType == NULL || *Length < g_cbData)
		return FALSE;
	memcpy(DecodeData, g_pLine + g_dwDataOffset, g_cbData);
	*Length = (uint32_t)g_cbData;
	*CodeType = g_dwCodeType;
	return TRUE;
}

/* Writes a blank placeholder image (a white PGM) at the Windows CE path given, as a Linux path. */
BOOL BCRTakeSnapShot(const char *lpszFileName)
{
	char *szPath, *p;
	FILE *f;
	int i;

	if (!g_Settings.dwPowerStatus || lpszFileName == NULL || (szPath = strdup(lpszFileName)) == NULL)
		return FALSE;
	for (p = szPath; *p != '\0'; p++)
		if (*p == '\\')
			*p = '/';
	f = fopen(szPath, "wb");
	free(szPath);
	if (f == NULL)
		return FALSE;
	fprintf(f, "P5\n%d %d\n255\n", SNAP_WIDTH, SNAP_HEIGHT);
	for (i = 0; i < SNAP_WIDTH * SNAP_HEIGHT; i++)
		fputc(0xFF, f);
	return fclose(f) == 0;
}
