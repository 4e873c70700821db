/*
 * Stand-in for the Windows MIDI API (winmm.dll): plain MIDI ports, not a synthesizer. It exports
 * only the winmm functions that the program calls.
 *
 * - One output port and two input ports, each with a fixed name.
 * - Every message sent to the output port (short or sysex) is appended as one line of hex bytes
 *   to the file named by MIDI_STANDIN_OUT; nothing is written when it is unset.
 * - Once input port N (1 or 2) is started, it reads the file named by MIDI_STANDIN_IN<N>, one
 *   message per line in hex, and hands each to the program's callback in order (short messages
 *   as data, sysex into the buffers the program added), and keeps following the file for lines
 *   appended later, until the port is stopped or closed.
 *
 * Build: gcc -shared -fPIC -o libwinmm.so winmm.c -lpthread
 */
#include <ctype.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_ERROR 1
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_ALLOCATED 4
#define MMSYSERR_INVALHANDLE 5
#define MIDIERR_UNPREPARED 64
#define MIDIERR_STILLPLAYING 65
#define MIDIERR_NOTREADY 67

#define MHDR_DONE 1
#define MHDR_PREPARED 2
#define MHDR_INQUEUE 4

#define MIM_DATA 0x3C3
#define MIM_LONGDATA 0x3C4

#define IN_PORTS 2
#define MAX_BUFFERS 64
#define OUT_HANDLE ((void *)0x100)

typedef struct midihdr {
    char *lpData;
    uint32_t dwBufferLength;
    uint32_t dwBytesRecorded;
    uintptr_t dwUser;
    uint32_t dwFlags;
    struct midihdr *lpNext;
    uintptr_t reserved;
    uint32_t dwOffset;
    uintptr_t dwReserved[8];
} MIDIHDR;

typedef struct {
    uint16_t wMid;
    uint16_t wPid;
    uint32_t vDriverVersion;
    char szPname[32];
    uint32_t dwSupport;
} MIDIINCAPS;

typedef struct {
    uint16_t wMid;
    uint16_t wPid;
    uint32_t vDriverVersion;
    char szPname[32];
    uint16_t wTechnology;
    uint16_t wVoices;
    uint16_t wNotes;
    uint16_t wChannelMask;
    uint32_t dwSupport;
} MIDIOUTCAPS;

typedef void (*MidiInProc)(void *handle, uint32_t msg, uintptr_t instance, uintptr_t param1, uintptr_t param2);

typedef struct {
    int open;
    volatile int started;
    MidiInProc callback;
    uintptr_t instance;
    pthread_t thread;
    pthread_mutex_t lock;
    MIDIHDR *buffers[MAX_BUFFERS];
    int count;
    FILE *file;
    char line[65536];
    size_t length;
} InPort;

static const char *in_names[IN_PORTS] = { "Stand-in MIDI In 1", "Stand-in MIDI In 2" };
static const char *out_name = "Stand-in MIDI Out";
static InPort in_ports[IN_PORTS] = {
    { .lock = PTHREAD_MUTEX_INITIALIZER }, { .lock = PTHREAD_MUTEX_INITIALIZER } };
static int out_open;
static pthread_mutex_t out_lock = PTHREAD_MUTEX_INITIALIZER;

static const char *error_text(int code)
{
    switch (code) {
    case MMSYSERR_NOERROR: return "No error.";
    case MMSYSERR_BADDEVICEID: return "The device identifier is out of range.";
    case MMSYSERR_ALLOCATED: return "The device is already in use.";
    case MMSYSERR_INVALHANDLE: return "The device handle is invalid.";
    case MIDIERR_UNPREPARED: return "The header is not prepared.";
    case MIDIERR_STILLPLAYING: return "The buffer is still in the queue.";
    case MIDIERR_NOTREADY: return "The device is busy.";
    default: return "Unknown MIDI error.";
    }
}

static int copy_error_text(int code, char *text, uint32_t size)
{
    if (text == NULL || size == 0)
        return MMSYSERR_ERROR;
    snprintf(text, size, "%s", error_text(code));
    return MMSYSERR_NOERROR;
}

int midiInGetErrorText(int code, char *text, uint32_t size) { return copy_error_text(code, text, size); }

/* The stand-in has no ports to connect: connecting any pair is accepted and does nothing. */
int midiConnect(void *out, void *in, void *reserved) { return MMSYSERR_NOERROR; }
int midiDisconnect(void *out, void *in, void *reserved) { return MMSYSERR_NOERROR; }

/* ---- output ---- */

uint32_t midiOutGetNumDevs(void) { return 1; }

int midiOutGetDevCaps(uintptr_t id, MIDIOUTCAPS *caps, uint32_t size)
{
    if (id != 0)
        return MMSYSERR_BADDEVICEID;
    memset(caps, 0, size);
    caps->vDriverVersion = 0x0100;
    snprintf(caps->szPname, sizeof caps->szPname, "%s", out_name);
    caps->wChannelMask = 0xFFFF;
    return MMSYSERR_NOERROR;
}

int midiOutOpen(void **handle, int id, uintptr_t callback, uintptr_t instance, uint32_t flags)
{
    if (id != 0)
        return MMSYSERR_BADDEVICEID;
    *handle = OUT_HANDLE;
    out_open = 1;
    return MMSYSERR_NOERROR;
}

int midiOutClose(void *handle)
{
    if (handle != OUT_HANDLE)
        return MMSYSERR_INVALHANDLE;
    out_open = 0;
    return MMSYSERR_NOERROR;
}

static void write_line(const unsigned char *bytes, size_t length)
{
    const char *path = getenv("MIDI_STANDIN_OUT");
    if (path == NULL || *path == 0)
        return;
    pthread_mutex_lock(&out_lock);
    FILE *f = fopen(path, "a");
    if (f != NULL) {
        for (size_t i = 0; i < length; i++)
            fprintf(f, i == 0 ? "%02X" : " %02X", bytes[i]);
        fputc('\n', f);
        fclose(f);
    }
    pthread_mutex_unlock(&out_lock);
}

/* The number of bytes a short message with this status byte has. */
static size_t short_length(unsigned status)
{
    if (status < 0xF0)
        return (status & 0xF0) == 0xC0 || (status & 0xF0) == 0xD0 ? 2 : 3;
    if (status == 0xF1 || status == 0xF3)
        return 2;
    if (status == 0xF2)
        return 3;
    return 1;
}

int midiOutShortMsg(void *handle, uint32_t message)
{
    if (handle != OUT_HANDLE || !out_open)
        return MMSYSERR_INVALHANDLE;
    unsigned char bytes[3] = { message & 0xFF, (message >> 8) & 0xFF, (message >> 16) & 0xFF };
    write_line(bytes, short_length(bytes[0]));
    return MMSYSERR_NOERROR;
}

int midiOutPrepareHeader(void *handle, MIDIHDR *header, uint32_t size)
{
    header->dwFlags = (header->dwFlags | MHDR_PREPARED) & ~MHDR_DONE;
    return MMSYSERR_NOERROR;
}

int midiOutUnprepareHeader(void *handle, MIDIHDR *header, uint32_t size)
{
    header->dwFlags &= ~MHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int midiOutLongMsg(void *handle, MIDIHDR *header, uint32_t size)
{
    if (handle != OUT_HANDLE || !out_open)
        return MMSYSERR_INVALHANDLE;
    if (!(header->dwFlags & MHDR_PREPARED))
        return MIDIERR_UNPREPARED;
    write_line((const unsigned char *)header->lpData, header->dwBufferLength);
    header->dwFlags |= MHDR_DONE;
    return MMSYSERR_NOERROR;
}

/* ---- input ---- */

static InPort *port_of(void *handle)
{
    uintptr_t n = (uintptr_t)handle;
    if (n < 1 || n > IN_PORTS || !in_ports[n - 1].open)
        return NULL;
    return &in_ports[n - 1];
}

uint32_t midiInGetNumDevs(void) { return IN_PORTS; }

int midiInGetDevCaps(uintptr_t id, MIDIINCAPS *caps, uint32_t size)
{
    if (id >= IN_PORTS)
        return MMSYSERR_BADDEVICEID;
    memset(caps, 0, size);
    caps->vDriverVersion = 0x0100;
    snprintf(caps->szPname, sizeof caps->szPname, "%s", in_names[id]);
    return MMSYSERR_NOERROR;
}

int midiInOpen(void **handle, int id, MidiInProc callback, uintptr_t instance, uint32_t flags)
{
    if (id < 0 || id >= IN_PORTS)
        return MMSYSERR_BADDEVICEID;
    InPort *p = &in_ports[id];
    if (p->open)
        return MMSYSERR_ALLOCATED;
    p->open = 1;
    p->started = 0;
    p->callback = callback;
    p->instance = instance;
    p->count = 0;
    p->file = NULL;
    p->length = 0;
    *handle = (void *)(uintptr_t)(id + 1);
    return MMSYSERR_NOERROR;
}

int midiInPrepareHeader(void *handle, MIDIHDR *header, uint32_t size)
{
    header->dwFlags = (header->dwFlags | MHDR_PREPARED) & ~MHDR_DONE;
    return MMSYSERR_NOERROR;
}

int midiInUnprepareHeader(void *handle, MIDIHDR *header, uint32_t size)
{
    if (header->dwFlags & MHDR_INQUEUE)
        return MIDIERR_STILLPLAYING;
    header->dwFlags &= ~MHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int midiInAddBuffer(void *handle, MIDIHDR *header, uint32_t size)
{
    InPort *p = port_of(handle);
    if (p == NULL)
        return MMSYSERR_INVALHANDLE;
    if (!(header->dwFlags & MHDR_PREPARED))
        return MIDIERR_UNPREPARED;
    pthread_mutex_lock(&p->lock);
    int result = MIDIERR_NOTREADY;
    if (p->count < MAX_BUFFERS) {
        header->dwFlags = (header->dwFlags | MHDR_INQUEUE) & ~MHDR_DONE;
        header->dwBytesRecorded = 0;
        p->buffers[p->count++] = header;
        result = MMSYSERR_NOERROR;
    }
    pthread_mutex_unlock(&p->lock);
    return result;
}

/* Takes the first buffer the program added, or NULL when there is none. */
static MIDIHDR *take_buffer(InPort *p)
{
    MIDIHDR *header = NULL;
    pthread_mutex_lock(&p->lock);
    if (p->count > 0) {
        header = p->buffers[0];
        memmove(p->buffers, p->buffers + 1, (size_t)(p->count - 1) * sizeof p->buffers[0]);
        p->count--;
    }
    pthread_mutex_unlock(&p->lock);
    return header;
}

static void deliver(InPort *p, void *handle, const unsigned char *bytes, size_t length)
{
    if (length == 0)
        return;
    if (bytes[0] == 0xF0) {
        MIDIHDR *header;
        while ((header = take_buffer(p)) == NULL) {
            if (!p->started)
                return;
            usleep(1000);
        }
        size_t n = length < header->dwBufferLength ? length : header->dwBufferLength;
        memcpy(header->lpData, bytes, n);
        header->dwBytesRecorded = (uint32_t)n;
        header->dwFlags = (header->dwFlags & ~MHDR_INQUEUE) | MHDR_DONE;
        p->callback(handle, MIM_LONGDATA, p->instance, (uintptr_t)header, 0);
    } else {
        uint32_t word = 0;
        for (size_t i = 0; i < length && i < 3; i++)
            word |= (uint32_t)bytes[i] << (8 * i);
        p->callback(handle, MIM_DATA, p->instance, word, 0);
    }
}

static size_t parse_hex(const char *text, unsigned char *bytes, size_t capacity)
{
    size_t n = 0;
    while (*text && n < capacity) {
        while (*text && !isxdigit((unsigned char)*text))
            text++;
        if (!*text)
            break;
        char *end;
        unsigned long value = strtoul(text, &end, 16);
        bytes[n++] = (unsigned char)value;
        text = end;
    }
    return n;
}

static void *read_input(void *arg)
{
    InPort *p = (InPort *)arg;
    void *handle = (void *)(uintptr_t)(p - in_ports + 1);
    char name[32];
    snprintf(name, sizeof name, "MIDI_STANDIN_IN%d", (int)(p - in_ports) + 1);
    unsigned char bytes[sizeof p->line / 2];
    while (p->started) {
        if (p->file == NULL) {
            const char *path = getenv(name);
            if (path != NULL && *path)
                p->file = fopen(path, "r");
            if (p->file == NULL) {
                usleep(10000);
                continue;
            }
        }
        int c = fgetc(p->file);
        if (c == EOF) {
            clearerr(p->file);
            usleep(5000);
            continue;
        }
        if (c != '\n') {
            if (p->length < sizeof p->line - 1)
                p->line[p->length++] = (char)c;
            continue;
        }
        p->line[p->length] = 0;
        p->length = 0;
        size_t n = parse_hex(p->line, bytes, sizeof bytes);
        deliver(p, handle, bytes, n);
    }
    return NULL;
}

int midiInStart(void *handle)
{
    InPort *p = port_of(handle);
    if (p == NULL)
        return MMSYSERR_INVALHANDLE;
    if (p->started)
        return MMSYSERR_NOERROR;
    p->started = 1;
    if (pthread_create(&p->thread, NULL, read_input, p) != 0) {
        p->started = 0;
        return MMSYSERR_ERROR;
    }
    return MMSYSERR_NOERROR;
}

int midiInStop(void *handle)
{
    InPort *p = port_of(handle);
    if (p == NULL)
        return MMSYSERR_INVALHANDLE;
    if (p->started) {
        p->started = 0;
        if (!pthread_equal(p->thread, pthread_self()))
            pthread_join(p->thread, NULL);
        else
            pthread_detach(p->thread);
    }
    return MMSYSERR_NOERROR;
}

/* Stops the port and hands every added buffer back to the program, marked done and empty. */
int midiInReset(void *handle)
{
    InPort *p = port_of(handle);
    if (p == NULL)
        return MMSYSERR_INVALHANDLE;
    midiInStop(handle);
    MIDIHDR *header;
    while ((header = take_buffer(p)) != NULL) {
        header->dwBytesRecorded = 0;
        header->dwFlags = (header->dwFlags & ~MHDR_INQUEUE) | MHDR_DONE;
        p->callback(handle, MIM_LONGDATA, p->instance, (uintptr_t)header, 0);
    }
    return MMSYSERR_NOERROR;
}

int midiInClose(void *handle)
{
    InPort *p = port_of(handle);
    if (p == NULL)
        return MMSYSERR_INVALHANDLE;
    midiInStop(handle);
    if (p->count > 0)
        return MIDIERR_STILLPLAYING;
    if (p->file != NULL)
        fclose(p->file);
    p->file = NULL;
    p->open = 0;
    return MMSYSERR_NOERROR;
}
