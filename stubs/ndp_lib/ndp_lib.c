/* Stands in for the controllers' device library ndp_lib.dll (NDP discovery, identify, set IP).
 * No controller is reached: each interface name passed in ("//DeviceNPF_<interface id>") gets one
 * simulated controller, whose MAC is made from the name. What ndp_set_ip writes is kept in a state
 * file (NDP_LIB_STATE, else $TMPDIR/ndp_lib.state), since each run of EasyConn is a new process. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NDP_OK 0
#define NDP_ERROR_NO_DEVICE 1
#define NDP_ERROR_STATE_FILE 2
#define NDP_MAX_DEVICES 64
#define NDP_NAME_SIZE 256
#define NDP_ETH_SIZE 256

typedef struct
{
    int vendor_id;
    int type_id;
    int product_id;
    int version;
    char name[NDP_NAME_SIZE];
    unsigned char mac[6];
} ndp_id;

typedef struct
{
    unsigned char config_type;
    int ip;
    int netmask;
    int gateway;
} ndp_ip;

typedef struct
{
    ndp_id id;
    ndp_ip ip;
} ndp_device;

typedef struct
{
    char eth[NDP_ETH_SIZE];
    ndp_device device;
} ndp_entry;

static ndp_entry entries[NDP_MAX_DEVICES];
static int entry_count;
static ndp_device found[NDP_MAX_DEVICES];
static int found_count;
static unsigned int timeout_ms = 1000;

static const char *state_path(void)
{
    static char path[1024];
    const char *file = getenv("NDP_LIB_STATE");
    const char *dir = getenv("TMPDIR");

    if (file != NULL && *file != '\0')
    {
        return file;
    }

    snprintf(path, sizeof(path), "%s/ndp_lib.state", dir != NULL && *dir != '\0' ? dir : "/tmp");
    return path;
}

/* One line a controller: eth, type, vendor, product, version, MAC, config type, IP, netmask,
 * gateway, name (tab-separated, numbers in decimal, MAC as 12 hex digits). */
static void load_state(void)
{
    char line[1024];
    FILE *file = fopen(state_path(), "r");

    entry_count = 0;
    if (file == NULL)
    {
        return;
    }

    while (entry_count < NDP_MAX_DEVICES && fgets(line, sizeof(line), file) != NULL)
    {
        ndp_entry *entry = &entries[entry_count];
        unsigned int mac[6];
        unsigned int config_type;
        int used = 0;

        memset(entry, 0, sizeof(*entry));
        if (sscanf(line, "%255[^\t]\t%d\t%d\t%d\t%d\t%2x%2x%2x%2x%2x%2x\t%u\t%d\t%d\t%d\t%n",
                entry->eth, &entry->device.id.type_id, &entry->device.id.vendor_id,
                &entry->device.id.product_id, &entry->device.id.version,
                &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5], &config_type,
                &entry->device.ip.ip, &entry->device.ip.netmask, &entry->device.ip.gateway, &used) < 15 || used == 0)
        {
            continue;
        }

        line[strcspn(line, "\r\n")] = '\0';
        strncpy(entry->device.id.name, line + used, NDP_NAME_SIZE - 1);
        for (int i = 0; i < 6; i++)
        {
            entry->device.id.mac[i] = (unsigned char)mac[i];
        }

        entry->device.ip.config_type = (unsigned char)config_type;
        entry_count++;
    }

    fclose(file);
}

static int save_state(void)
{
    FILE *file = fopen(state_path(), "w");

    if (file == NULL)
    {
        return NDP_ERROR_STATE_FILE;
    }

    for (int i = 0; i < entry_count; i++)
    {
        const ndp_device *device = &entries[i].device;
        const unsigned char *mac = device->id.mac;

        fprintf(file, "%s\t%d\t%d\t%d\t%d\t%02X%02X%02X%02X%02X%02X\t%u\t%d\t%d\t%d\t%s\n",
            entries[i].eth, device->id.type_id, device->id.vendor_id, device->id.product_id,
            device->id.version, mac[0], mac[1], mac[2], mac[3], mac[4], mac[5],
            device->ip.config_type, device->ip.ip, device->ip.netmask, device->ip.gateway,
            device->id.name);
    }

    fclose(file);
    return NDP_OK;
}

/* A new interface gets one controller: a locally administered MAC hashed from the interface name,
 * firmware 3.77.201.0, no IP address yet and DHCP on. */
static void add_controller(const char *name)
{
    ndp_entry *entry = &entries[entry_count++];
    unsigned long long hash = 14695981039346656037ull;

    memset(entry, 0, sizeof(*entry));
    strncpy(entry->eth, name, NDP_ETH_SIZE - 1);
    for (const char *c = name; *c != '\0'; c++)
    {
        hash = (hash ^ (unsigned char)*c) * 1099511628211ull;
    }

    hash = (hash ^ (hash >> 33)) * 0xff51afd7ed558ccdull;
    hash ^= hash >> 33;
    entry->device.id.mac[0] = 0x02;
    for (int i = 1; i < 6; i++)
    {
        entry->device.id.mac[i] = (unsigned char)(hash >> (8 * (i - 1)));
    }

    entry->device.id.type_id = 1;
    entry->device.id.vendor_id = 0x0001;
    entry->device.id.product_id = 0x0001;
    entry->device.id.version = (3 << 24) | (77 << 16) | (201 << 8);
    snprintf(entry->device.id.name, NDP_NAME_SIZE, "controller-%02X%02X", entry->device.id.mac[4], entry->device.id.mac[5]);
    entry->device.ip.config_type = 1;
}

static ndp_entry *find_entry(const char *name, const unsigned char *mac)
{
    for (int i = 0; i < entry_count; i++)
    {
        if (strcmp(entries[i].eth, name) == 0 && memcmp(entries[i].device.id.mac, mac, 6) == 0)
        {
            return &entries[i];
        }
    }

    return NULL;
}

int ndp_discovery_set_timeout(unsigned int time)
{
    timeout_ms = time;
    return NDP_OK;
}

int ndp_discovery_devices(const char *name)
{
    int known = 0;

    load_state();
    for (int i = 0; i < entry_count; i++)
    {
        known |= strcmp(entries[i].eth, name) == 0;
    }

    if (!known && entry_count < NDP_MAX_DEVICES)
    {
        add_controller(name);
        save_state();
    }

    found_count = 0;
    for (int i = 0; i < entry_count; i++)
    {
        if (strcmp(entries[i].eth, name) == 0)
        {
            found[found_count++] = entries[i].device;
        }
    }

    return found_count;
}

int ndp_discovery_device(int index, ndp_device *device)
{
    if (index < 0 || index >= found_count || device == NULL)
    {
        return NDP_ERROR_NO_DEVICE;
    }

    *device = found[index];
    return NDP_OK;
}

int ndp_identify_device(const char *name, const unsigned char *mac)
{
    ndp_entry *entry;

    load_state();
    entry = find_entry(name, mac);
    if (entry == NULL)
    {
        return NDP_ERROR_NO_DEVICE;
    }

    /* A real controller blinks its display now; the stand-in has none to blink. */
    return NDP_OK;
}

int ndp_set_ip(const char *name, const unsigned char *mac, const ndp_ip *ip)
{
    ndp_entry *entry;

    load_state();
    entry = find_entry(name, mac);
    if (entry == NULL)
    {
        return NDP_ERROR_NO_DEVICE;
    }

    entry->device.ip = *ip;
    return save_state();
}
