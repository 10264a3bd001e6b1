/* Stand-in for JalveNix.BlueTooth.dll, the handheld's wrapper around the Widcomm Bluetooth
   stack: the RFComm functions ClassBlueToothWidcomm calls. There is no radio here; the devices
   it finds are those named in JALVENIX_BT_DEVICES, as "name,address,PIN,port" entries separated
   by ';' (address: 12 hex digits), and a device's serial link is a TCP connection to that port
   on 127.0.0.1, where a gauge stand-in listens. */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define MAX_DEVICES 16
#define NAME_LEN 248
#define BOND_SUCCESS 0
#define BOND_ALREADY_BONDED 1
#define BOND_BAD_PARAMETER 2
#define BOND_FAIL 3

typedef struct {
    char name[NAME_LEN];
    unsigned char bda[6];
    char pin[17];
    int port;
    int bonded;
} device;

typedef struct {
    int fd;
    unsigned char buffer[4096];
    int start, end;
} transport;

static device devices[MAX_DEVICES];
static int device_count;
static int devices_read;

static void read_devices(void)
{
    char *setting, *copy, *entry, *save = NULL;
    if (devices_read)
        return;
    devices_read = 1;
    setting = getenv("JALVENIX_BT_DEVICES");
    if (setting == NULL)
        return;
    copy = strdup(setting);
    for (entry = strtok_r(copy, ";", &save); entry != NULL && device_count < MAX_DEVICES;
         entry = strtok_r(NULL, ";", &save)) {
        device *d = &devices[device_count];
        char address[13];
        unsigned int b[6];
        memset(d, 0, sizeof *d);
        if (sscanf(entry, " %247[^,],%12[0-9A-Fa-f],%16[^,],%d", d->name, address, d->pin, &d->port) != 4
            || sscanf(address, "%2x%2x%2x%2x%2x%2x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) != 6)
            continue;
        for (int i = 0; i < 6; i++)
            d->bda[i] = (unsigned char)b[i];
        device_count++;
    }
    free(copy);
}

static device *find_device(const unsigned char *bda)
{
    read_devices();
    for (int i = 0; i < device_count; i++)
        if (memcmp(devices[i].bda, bda, 6) == 0)
            return &devices[i];
    return NULL;
}

int RFCommHasLocalDevice(void)
{
    return 1;
}

int RFCommInquiry(void)
{
    read_devices();
    return device_count;
}

void RFCommGetDeviceInfo(int index, unsigned char *bda, unsigned char *name)
{
    read_devices();
    if (index < 0 || index >= device_count)
        return;
    memcpy(bda, devices[index].bda, 6);
    memset(name, 0, NAME_LEN);
    memcpy(name, devices[index].name, strlen(devices[index].name));
}

void RFCommEndInquiry(void)
{
}

int RFCommInRange(unsigned char *bda)
{
    return find_device(bda) != NULL;
}

/* pin_code arrives as a NUL-terminated single-byte string. */
int RFCommBond(unsigned char *bda, const char *pin_code)
{
    device *d = find_device(bda);
    if (d == NULL || pin_code == NULL)
        return BOND_BAD_PARAMETER;
    if (strcmp(d->pin, pin_code) != 0)
        return BOND_FAIL;
    if (d->bonded)
        return BOND_ALREADY_BONDED;
    d->bonded = 1;
    return BOND_SUCCESS;
}

int RFCommBonded(unsigned char *bda)
{
    device *d = find_device(bda);
    return d != NULL && d->bonded;
}

int RFCommUnBond(unsigned char *bda)
{
    device *d = find_device(bda);
    if (d == NULL || !d->bonded)
        return 0;
    d->bonded = 0;
    return 1;
}

int RFCommTransportOpen(unsigned char *bda, transport **handle)
{
    device *d = find_device(bda);
    struct sockaddr_in address;
    transport *t;
    int fd;
    *handle = NULL;
    if (d == NULL || !d->bonded)
        return 0;
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return 0;
    memset(&address, 0, sizeof address);
    address.sin_family = AF_INET;
    address.sin_port = htons((unsigned short)d->port);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (connect(fd, (struct sockaddr *)&address, sizeof address) != 0) {
        close(fd);
        return 0;
    }
    t = calloc(1, sizeof *t);
    t->fd = fd;
    *handle = t;
    return 1;
}

void RFCommTransportClose(transport *t)
{
    if (t == NULL)
        return;
    close(t->fd);
    free(t);
}

void RFCommTransportWrite(const unsigned char *data, int len, transport *t)
{
    int sent = 0;
    while (t != NULL && sent < len) {
        ssize_t n = send(t->fd, data + sent, (size_t)(len - sent), MSG_NOSIGNAL);
        if (n <= 0)
            return;
        sent += (int)n;
    }
}

/* Moves what has arrived into the buffer without waiting; returns 0 once the far end is gone. */
static int fill(transport *t)
{
    ssize_t n;
    if (t->start == t->end)
        t->start = t->end = 0;
    if (t->end == (int)sizeof t->buffer)
        return 1;
    n = recv(t->fd, t->buffer + t->end, sizeof t->buffer - (size_t)t->end, MSG_DONTWAIT);
    if (n > 0) {
        t->end += (int)n;
        return 1;
    }
    return n < 0 && (errno == EAGAIN || errno == EWOULDBLOCK || errno == EINTR);
}

int RFCommTransportDataAvail(transport *t)
{
    if (t == NULL)
        return 0;
    fill(t);
    return t->end - t->start;
}

/* The next byte received, or 0 when none is waiting. */
unsigned char RFCommTransportRead(transport *t)
{
    if (t == NULL || RFCommTransportDataAvail(t) == 0)
        return 0;
    return t->buffer[t->start++];
}

int RFCommTransportConnected(transport *t)
{
    return t != NULL && fill(t);
}

void ShutdownWidcomm(void)
{
    for (int i = 0; i < device_count; i++)
        devices[i].bonded = 0;
}
