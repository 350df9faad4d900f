/*
 * Stand-in for the phone's system libraries (coredll.dll, ril.dll, sms.dll, cellcore.dll),
 * mapped to this library by the dllmap entries of GPSTracer.exe.config. Only the functions the
 * program calls, and only what they need to run on a desktop:
 *  - events, message queues and power requests are plain objects here (no power transitions
 *    happen); the handles are never freed, so a late call on a closed handle stays harmless;
 *  - the radio's cell is the setting GPSTRACER_CELL, "country,network,area,cell";
 *  - the SIM's number is the setting GPSTRACER_SIM;
 *  - the device id is derived from the application data and this machine's id.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define E_FAIL ((intptr_t)(int32_t)0x80004005)   /* an HRESULT: negative */
#define WAIT_TIMEOUT 258
#define EVENT_RESET 2
#define EVENT_SET 3

typedef struct { int manual; volatile int signaled; } object_t;

static void *new_object(int manual, int signaled)
{
    object_t *o = calloc(1, sizeof(object_t));
    o->manual = manual;
    o->signaled = signaled;
    return o;
}

/* coredll.dll: device id */

int GetDeviceUniqueID(const uint8_t *appdata, int cbAppData, int version, uint8_t *out, uint32_t *pcbOut)
{
    char machine[256] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (f) {
        if (!fgets(machine, sizeof machine, f))
            machine[0] = 0;
        fclose(f);
    } else {
        gethostname(machine, sizeof machine - 1);
    }
    for (int i = 0; i < 5; i++) {
        uint32_t h = 2166136261u ^ (uint32_t)i;
        for (int n = 0; n < cbAppData; n++)
            h = (h ^ appdata[n]) * 16777619u;
        for (const char *p = machine; *p; p++)
            h = (h ^ (uint8_t)*p) * 16777619u;
        memcpy(out + 4 * i, &h, 4);
    }
    *pcbOut = 20;
    return 0;
}

/* coredll.dll: power and events */

void *SetPowerRequirement(const void *device, int state, uint32_t flags, const void *name, uint64_t reserved) { return new_object(0, 0); }
int ReleasePowerRequirement(void *h) { return 0; }
void *CreateEvent(int reserved, int manualReset, int initialState, const void *name) { return new_object(manualReset, initialState); }
void *CreateMsgQueue(const void *name, const void *options) { return new_object(0, 0); }
int ReadMsgQueue(void *h, void *buffer, int cb, int *read, int timeout, int *flags) { return 0; }
void *RequestPowerNotifications(void *queue, int flags) { return new_object(0, 0); }
void *StopPowerNotifications(void *h) { return (void *)1; }
int PowerPolicyNotify(int message, int data) { return 1; }
void SystemIdleTimerReset(void) { }
int SetSystemPowerState(const void *state, int flags, int options) { return 0; }
int CloseHandle(void *h) { return 1; }

int EventModify(void *h, int func)
{
    if (!h)
        return 0;
    ((object_t *)h)->signaled = (func == EVENT_SET);
    return func == EVENT_SET || func == EVENT_RESET;
}

int WaitForMultipleObjects(int count, void **handles, int waitAll, int milliseconds)
{
    struct timespec start, now;
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        for (int i = 0; i < count; i++) {
            object_t *o = handles[i];
            if (o && (o->manual ? o->signaled : __sync_bool_compare_and_swap(&o->signaled, 1, 0)))
                return i;
        }
        clock_gettime(CLOCK_MONOTONIC, &now);
        if ((now.tv_sec - start.tv_sec) * 1000 + (now.tv_nsec - start.tv_nsec) / 1000000 >= milliseconds)
            return WAIT_TIMEOUT;
        usleep(5000);
    }
}

/* ril.dll: the radio's cell */

typedef void (*ril_result_callback)(uint32_t code, intptr_t cmdId, const void *data, uint32_t cbData, uint32_t param);
static ril_result_callback ril_callback;
static uint32_t ril_param;

intptr_t RIL_Initialize(uint32_t index, ril_result_callback result, void *notify, uint32_t classes, uint32_t param, void **hRil)
{
    const char *cell = getenv("GPSTRACER_CELL");
    if (!cell || !*cell)
        return E_FAIL;   /* no radio: the caller would otherwise wait for ever */
    ril_callback = result;
    ril_param = param;
    *hRil = new_object(0, 0);
    return 0;
}

intptr_t RIL_GetCellTowerInfo(void *hRil)
{
    uint32_t info[14] = { sizeof info, 0x0F };
    const char *cell = getenv("GPSTRACER_CELL");
    if (!cell || sscanf(cell, "%u,%u,%u,%u", &info[2], &info[3], &info[4], &info[5]) != 4)
        return E_FAIL;
    ril_callback(1, 1, info, sizeof info, ril_param);
    return 1;
}

intptr_t RIL_Deinitialize(void *hRil) { return 0; }

/* sms.dll: the SIM's own number, as an address type followed by a UTF-16 string */

intptr_t SmsGetPhoneNumber(uint8_t *address)
{
    const char *number = getenv("GPSTRACER_SIM");
    if (!number || !*number)
        return E_FAIL;
    int32_t national = 2;
    memcpy(address, &national, 4);
    size_t i = 0;
    for (; number[i] && i < 255; i++) {
        address[4 + 2 * i] = (uint8_t)number[i];
        address[5 + 2 * i] = 0;
    }
    address[4 + 2 * i] = address[5 + 2 * i] = 0;
    return 0;
}

/* cellcore.dll: the connection manager's data connection, always there on a desktop */

int ConnMgrEstablishConnection(const void *info, void **hConnection) { *hConnection = new_object(0, 0); return 0; }
int ConnMgrConnectionStatus(void *hConnection, uint32_t *status) { *status = 0x10; return 0; }
int ConnMgrReleaseConnection(void *hConnection, int cache) { return 0; }
