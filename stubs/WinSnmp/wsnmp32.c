/* Stand-in for WinSNMP (wsnmp32.dll), the Windows SNMP library that the server's SNMP trap action
 * (Caltavex.Backend.Server's WinSnmpWrapper) calls and that doesn't exist off Windows. It has the calls
 * that action makes: a session, the target entity (address, port), the context (community), a
 * variable binding list and a PDU, which SnmpSendMsg encodes (BER) and sends over UDP. In the
 * untranslated SNMPv1 mode an SNMPv2 trap goes out as an SNMPv1 trap (RFC 2576, 3.2): the
 * enterprise and specific code from snmpTrapOID, the time stamp from sysUpTime, agent 0.0.0.0.
 * The build makes bin/libwsnmp32.so of it, where Mono finds "wsnmp32.dll". */
#include <netdb.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct { uint32_t size; uint32_t *ids; } smiOID;
typedef struct { uint32_t size; unsigned char *ptr; } smiOCTETS;
typedef struct {
    intptr_t syntax;
    union { int32_t sNumber; uint32_t uNumber; int64_t hNumber; smiOCTETS string; smiOID oid; } value;
} smiVALUE;

typedef struct { char host[256]; int port; } entity_t;
typedef struct { smiOID name; smiVALUE value; } vb_t;
typedef struct { int count; vb_t *items; } vbl_t;
typedef struct { int type, reqid, status, index; vbl_t *vbl; } pdu_t;
typedef struct { unsigned char *p; size_t n; } buf_t;

enum { FAILURE = 0, SUCCESS = 1, ALLOC_ERROR = 2, TL_UNDELIVERABLE = 104, UNTRANSLATED_V1 = 1 };
static int lastError_ = 0, translateMode_ = 0;

static void *copy_(const void *p, size_t n) { void *c = malloc(n ? n : 1); if (n) memcpy(c, p, n); return c; }

static void copyVb_(vb_t *vb, const smiOID *name, const smiVALUE *value) {
    vb->name.size = name->size;
    vb->name.ids = copy_(name->ids, name->size * sizeof(uint32_t));
    vb->value = *value;
    if (value->syntax == 6) vb->value.value.oid.ids = copy_(value->value.oid.ids, value->value.oid.size * sizeof(uint32_t));
    else if (value->syntax == 4 || value->syntax == 64 || value->syntax == 68)
        vb->value.value.string.ptr = copy_(value->value.string.ptr, value->value.string.size);
}

/* BER: a tag, its length and the content. */
static void put_(buf_t *b, const void *d, size_t n) { b->p = realloc(b->p, b->n + n + 1); memcpy(b->p + b->n, d, n); b->n += n; }
static void tlv_(buf_t *b, unsigned char tag, const void *d, size_t n) {
    unsigned char h[6]; int k = 0, bytes = n > 0xffff ? 3 : n > 0xff ? 2 : 1;
    h[k++] = tag;
    if (n < 128) h[k++] = (unsigned char)n;
    else { h[k++] = 0x80 | bytes; while (bytes--) h[k++] = (unsigned char)(n >> (8 * bytes)); }
    put_(b, h, k); put_(b, d, n);
}
static void wrap_(buf_t *b, unsigned char tag, buf_t *content) { tlv_(b, tag, content->p, content->n); free(content->p); content->p = NULL; content->n = 0; }
static void number_(buf_t *b, unsigned char tag, int64_t v) {
    unsigned char t[9]; int n = 0;
    do { t[8 - n++] = (unsigned char)v; v >>= 8; }
    while (n < 9 && !((v == 0 && !(t[9 - n] & 0x80)) || (v == -1 && (t[9 - n] & 0x80))));
    tlv_(b, tag, t + 9 - n, n);
}
static void oid_(buf_t *b, const uint32_t *ids, uint32_t size) {
    buf_t c = { 0 }; unsigned char t[5];
    for (uint32_t i = size > 1 ? 1 : 0; i < size; i++) {
        uint32_t v = i == 1 ? ids[0] * 40 + ids[1] : ids[i]; int n = 0;
        do { t[4 - n] = (unsigned char)((v & 0x7f) | (n ? 0x80 : 0)); n++; v >>= 7; } while (v);
        put_(&c, t + 5 - n, n);
    }
    wrap_(b, 0x06, &c);
}
static void value_(buf_t *b, const smiVALUE *v) {
    switch (v->syntax) {
    case 2: number_(b, 0x02, v->value.sNumber); break;
    case 4: case 64: case 68: tlv_(b, (unsigned char)v->syntax, v->value.string.ptr, v->value.string.size); break;
    case 6: oid_(b, v->value.oid.ids, v->value.oid.size); break;
    case 65: case 66: case 71: number_(b, (unsigned char)(v->syntax == 71 ? 66 : v->syntax), v->value.uNumber); break;
    case 67: number_(b, 0x43, (uint32_t)v->value.hNumber); break;
    case 70: number_(b, 0x46, v->value.hNumber); break;
    default: tlv_(b, (unsigned char)v->syntax, NULL, 0); break;
    }
}
static void vbl_(buf_t *b, const vbl_t *vbl, int from) {
    buf_t list = { 0 }, vb = { 0 };
    for (int i = from; vbl && i < vbl->count; i++) {
        oid_(&vb, vbl->items[i].name.ids, vbl->items[i].name.size);
        value_(&vb, &vbl->items[i].value);
        wrap_(&list, 0x30, &vb);
    }
    wrap_(b, 0x30, &list);
}

int SnmpStartup(int *major, int *minor, int *level, int *translate, int *retransmit) {
    *major = 2; *minor = 0; *level = 2; *translate = translateMode_; *retransmit = 0;
    return SUCCESS;
}
int SnmpCleanup(void) { return SUCCESS; }
void *SnmpCreateSession(void *hwnd, int msg, void *callback, void *data) { return malloc(1); }
int SnmpClose(void *session) { free(session); return SUCCESS; }
int SnmpSetTranslateMode(int mode) { translateMode_ = mode; return SUCCESS; }
int SnmpGetLastError(void *session) { return lastError_; }

void *SnmpStrToEntity(void *session, const char *address) {
    entity_t *e = calloc(1, sizeof(entity_t));
    strncpy(e->host, address, sizeof(e->host) - 1);
    e->port = 162;
    return e;
}
int SnmpSetPort(entity_t *entity, int port) { entity->port = port; return SUCCESS; }
int SnmpFreeEntity(void *entity) { free(entity); return SUCCESS; }

void *SnmpStrToContext(void *session, const smiOCTETS *community) {
    smiOCTETS *c = malloc(sizeof(smiOCTETS));
    c->size = community->size;
    c->ptr = copy_(community->ptr, community->size);
    return c;
}
int SnmpFreeContext(smiOCTETS *context) { free(context->ptr); free(context); return SUCCESS; }

/* Index 0 appends a binding; 1..count replaces that one. Returns the binding's index. */
int SnmpSetVb(vbl_t *vbl, int index, const smiOID *name, const smiVALUE *value) {
    if (index < 0 || index > vbl->count) { lastError_ = 7; return FAILURE; }
    if (index == 0) { vbl->items = realloc(vbl->items, (vbl->count + 1) * sizeof(vb_t)); index = ++vbl->count; }
    copyVb_(&vbl->items[index - 1], name, value);
    return index;
}
void *SnmpCreateVbl(void *session, const smiOID *name, const smiVALUE *value) {
    vbl_t *vbl = calloc(1, sizeof(vbl_t));
    if (name) SnmpSetVb(vbl, 0, name, value);
    return vbl;
}
int SnmpFreeVbl(vbl_t *vbl) { free(vbl->items); free(vbl); return SUCCESS; }

/* The PDU keeps the list it was made with; the caller frees the list after the PDU's last use. */
void *SnmpCreatePdu(void *session, int type, int reqid, int status, int index, vbl_t *vbl) {
    pdu_t *pdu = malloc(sizeof(pdu_t));
    pdu->type = type; pdu->reqid = reqid; pdu->status = status; pdu->index = index; pdu->vbl = vbl;
    return pdu;
}
int SnmpFreePdu(void *pdu) { free(pdu); return SUCCESS; }

int SnmpSendMsg(void *session, void *src, entity_t *dest, smiOCTETS *context, pdu_t *pdu) {
    buf_t msg = { 0 }, body = { 0 }, out = { 0 };
    int v1 = translateMode_ == UNTRANSLATED_V1;
    vbl_t *vbl = pdu->vbl;
    if (v1 && pdu->type == 0xA7 && vbl && vbl->count >= 2 && vbl->items[1].value.syntax == 6) {
        smiOID trap = vbl->items[1].value.value.oid;
        uint32_t cut = trap.size >= 2 && trap.ids[trap.size - 2] == 0 ? 2 : 1;
        oid_(&body, trap.ids, trap.size - cut);
        tlv_(&body, 0x40, "\0\0\0\0", 4);
        number_(&body, 0x02, 6);
        number_(&body, 0x02, trap.ids[trap.size - 1]);
        number_(&body, 0x43, (uint32_t)vbl->items[0].value.value.hNumber);
        vbl_(&body, vbl, 2);
        wrap_(&msg, 0xA4, &body);
    } else {
        number_(&body, 0x02, pdu->reqid);
        number_(&body, 0x02, pdu->status);
        number_(&body, 0x02, pdu->index);
        vbl_(&body, vbl, 0);
        wrap_(&msg, (unsigned char)pdu->type, &body);
    }
    number_(&out, 0x02, v1 ? 0 : 1);
    tlv_(&out, 0x04, context ? context->ptr : NULL, context ? context->size : 0);
    put_(&out, msg.p, msg.n);
    free(msg.p);
    msg.p = NULL; msg.n = 0;
    wrap_(&msg, 0x30, &out);

    struct addrinfo hints = { 0 }, *addr = NULL;
    char port[8];
    int sent = -1;
    hints.ai_socktype = SOCK_DGRAM;
    snprintf(port, sizeof(port), "%d", dest->port);
    if (getaddrinfo(dest->host, port, &hints, &addr) == 0) {
        int s = socket(addr->ai_family, SOCK_DGRAM, 0);
        if (s >= 0) { sent = (int)sendto(s, msg.p, msg.n, 0, addr->ai_addr, addr->ai_addrlen); close(s); }
        freeaddrinfo(addr);
    }
    free(msg.p);
    if (sent < 0) { lastError_ = TL_UNDELIVERABLE; return FAILURE; }
    return SUCCESS;
}
