/* IPHelper.dll, the native half of IPHelperNET: built by IPHelperNET.csproj as IPHelper.dll.so. */
#include <arpa/inet.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <net/if_arp.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

/* The IANA ifType of the adapter, mapped from the kernel's hardware type. */
static unsigned int IfType(const char *name)
{
    char path[300];
    unsigned int type = 0;
    FILE *file;

    snprintf(path, sizeof path, "/sys/class/net/%s/wireless", name);
    if (access(path, F_OK) == 0)
        return 71;
    snprintf(path, sizeof path, "/sys/class/net/%s/type", name);
    if ((file = fopen(path, "r")) != NULL)
    {
        if (fscanf(file, "%u", &type) != 1)
            type = 0;
        fclose(file);
    }
    switch (type)
    {
    case ARPHRD_ETHER: return 6;
    case ARPHRD_PPP: return 23;
    case ARPHRD_LOOPBACK: return 24;
    case ARPHRD_TUNNEL: case ARPHRD_TUNNEL6: return 131;
    default: return 1;
    }
}

/* Writes the first address of the family on an adapter of ifType; 0 on success. */
unsigned int GetAdapterAddress(int isIPv6, unsigned int ifType, unsigned int *zoneId, char *address, unsigned int *length)
{
    struct ifaddrs *list, *a;
    char text[INET6_ADDRSTRLEN + 16];
    unsigned int ret = 1;
    int family = isIPv6 ? AF_INET6 : AF_INET;

    if (getifaddrs(&list) != 0)
        return 1;
    for (a = list; a != NULL; a = a->ifa_next)
    {
        if (a->ifa_addr == NULL || a->ifa_addr->sa_family != family || IfType(a->ifa_name) != ifType)
            continue;
        if (isIPv6)
        {
            struct sockaddr_in6 *in6 = (struct sockaddr_in6 *)a->ifa_addr;
            inet_ntop(family, &in6->sin6_addr, text, sizeof text);
            if (in6->sin6_scope_id != 0)
                sprintf(text + strlen(text), "%%%u", in6->sin6_scope_id);
        }
        else
            inet_ntop(family, &((struct sockaddr_in *)a->ifa_addr)->sin_addr, text, sizeof text);
        ret = strlen(text) < *length ? 0 : 2;
        if (ret == 0)
            strcpy(address, text);
        /* The text's length, or the buffer size it needs when it does not fit. */
        *length = strlen(text) + (ret != 0);
        *zoneId = if_nametoindex(a->ifa_name);
        break;
    }
    freeifaddrs(list);
    return ret;
}
