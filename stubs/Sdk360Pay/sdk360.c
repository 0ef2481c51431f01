/*
 * Stand-in for the native 360 payment SDK (Sdk_360\x64\360Lysdk64.dll, Sdk_360\x86\360Lysdk.dll),
 * a billing service this machine can't have. Mono binds it through the <dllmap> in SDK360Pay.dll.config.
 * It checks a request as the struct comments in SDK360Pay/src/Native/SDK360Native.cs say, issues
 * a ticket and a QR link built from the order, and reports the status through the callback. It answers
 * unpaid: an order only ever waits for payment, then expires; no order reaches a paid status through it.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t wchar16;

#pragma pack(push, 1)
typedef struct {
    uint32_t dwSize;
    wchar16 wszAppId[128];
    uint64_t u64Qid;
} EnvInfo;

typedef struct {
    uint32_t dwSize;
    wchar16 wszOrderId[40];
    uint32_t dwAmount;
    int64_t tOrderCreateTime;
    wchar16 wszUserId[40];
    wchar16 wszProductId[40];
    wchar16 wszProductDescription[400];
    wchar16 wszAttach[128];
    uint32_t dwDeductionType;
    uint32_t dwDeductionAmount;
    uint32_t dwDeductionPeriod;
    int64_t tFirstDeductionTime;
    wchar16 wszContractNotify[1024];
} OderRequest;
#pragma pack(pop)

typedef struct {
    uint32_t dwSize;
    uint32_t dwTicket;
    uint32_t nErrno;
    wchar16 wszMsg[128];
    wchar16 wszQrCode[2048];
    uint32_t dwAmount;
    int64_t tExpireTime;
    uint32_t dwLive;
} OderResponse;

typedef void (*PayStatusCallback)(uint32_t dwTicket, int32_t iOderStatus, int32_t iPayChanel);
typedef void (*OrderResultCallback)(uint32_t dwTicket, OderResponse *fpOderResponse);

enum { ERR_OK = 0, ERR_PARAM = -1, ERR_ENV = -5 };
enum { STATUS_WAIT_PAY = 10, STATUS_CANCEL_OR_EXPIRED = 60 };
#define QR_LIVE_SECONDS 300
#define MAX_ORDERS 1024

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_init;
static uint32_t s_generation;
static uint32_t s_nextTicket;
static EnvInfo s_env;
static uint32_t s_cancelled[MAX_ORDERS];

typedef struct {
    OderRequest request;
    OderResponse response;
    uint32_t ticket;
    uint32_t generation;
    OrderResultCallback onResult;
    PayStatusCallback onStatus;
} Order;

static size_t wlen(const wchar16 *s, size_t max) { size_t n = 0; while (n < max && s[n]) n++; return n; }

/* Appends an ASCII text or a wide field to a bounded wide buffer. */
static void wcat(wchar16 *dst, size_t cap, const char *ascii, const wchar16 *wide, size_t wideMax)
{
    size_t n = wlen(dst, cap);
    if (ascii) for (; *ascii && n + 1 < cap; ascii++) dst[n++] = (unsigned char)*ascii;
    if (wide) for (size_t i = 0; i < wideMax && wide[i] && n + 1 < cap; i++) dst[n++] = wide[i];
    dst[n] = 0;
}

static int alive(const Order *o)
{
    pthread_mutex_lock(&s_lock);
    int ok = s_init && o->generation == s_generation && s_cancelled[o->ticket % MAX_ORDERS] != o->ticket;
    pthread_mutex_unlock(&s_lock);
    return ok;
}

/* Checks and prices an order the way the SDK documents it, filling the response. */
static void place(const OderRequest *req, OderResponse *resp, uint32_t ticket)
{
    char num[32];
    memset(resp, 0, sizeof *resp);
    resp->dwSize = sizeof *resp;
    resp->dwTicket = ticket;
    pthread_mutex_lock(&s_lock);
    int init = s_init;
    pthread_mutex_unlock(&s_lock);
    if (!init) {
        resp->nErrno = (uint32_t)ERR_ENV;
        wcat(resp->wszMsg, 128, "EnvInfo not initialised", NULL, 0);
        return;
    }
    if (req->dwSize != sizeof *req || req->dwAmount == 0 || !req->wszOrderId[0] || !req->wszUserId[0] || !req->wszProductId[0]) {
        resp->nErrno = (uint32_t)ERR_PARAM;
        wcat(resp->wszMsg, 128, "parameter check failed", NULL, 0);
        return;
    }
    resp->nErrno = ERR_OK;
    resp->dwAmount = req->dwAmount;
    resp->dwLive = QR_LIVE_SECONDS;
    resp->tExpireTime = (int64_t)time(NULL) + QR_LIVE_SECONDS;
    wcat(resp->wszMsg, 128, "ok", NULL, 0);
    wcat(resp->wszQrCode, 2048, "sdk360-stub://pay?appid=", s_env.wszAppId, 128);
    wcat(resp->wszQrCode, 2048, "&order_id=", req->wszOrderId, 40);
    wcat(resp->wszQrCode, 2048, "&product_id=", req->wszProductId, 40);
    wcat(resp->wszQrCode, 2048, "&user_id=", req->wszUserId, 40);
    snprintf(num, sizeof num, "&amount=%u", req->dwAmount);
    wcat(resp->wszQrCode, 2048, num, NULL, 0);
    snprintf(num, sizeof num, "&ticket=%u", ticket);
    wcat(resp->wszQrCode, 2048, num, NULL, 0);
}

/* Runs for one order: hands the async result over, then reports waiting until the QR code expires. */
static void *follow(void *arg)
{
    Order *o = arg;
    if (o->onResult) o->onResult(o->ticket, &o->response);
    if (o->response.nErrno == ERR_OK && o->onStatus) {
        usleep(200 * 1000);
        if (alive(o)) o->onStatus(o->ticket, STATUS_WAIT_PAY, 0);
        for (int waited = 0; waited < QR_LIVE_SECONDS * 10 && alive(o); waited++) usleep(100 * 1000);
        if (alive(o)) o->onStatus(o->ticket, STATUS_CANCEL_OR_EXPIRED, 0);
    }
    free(o);
    return NULL;
}

static uint32_t start(const OderRequest *req, OderResponse *resp, OrderResultCallback onResult, PayStatusCallback onStatus)
{
    Order *o = calloc(1, sizeof *o);
    pthread_t thread;
    pthread_mutex_lock(&s_lock);
    o->ticket = ++s_nextTicket;
    o->generation = s_generation;
    s_cancelled[o->ticket % MAX_ORDERS] = 0;
    pthread_mutex_unlock(&s_lock);
    o->request = *req;
    place(req, &o->response, o->ticket);
    o->onResult = onResult;
    o->onStatus = onStatus;
    if (resp) *resp = o->response;
    uint32_t ticket = o->ticket;
    if (pthread_create(&thread, NULL, follow, o) == 0) pthread_detach(thread);
    else free(o);
    return ticket;
}

int SDK360_Init(EnvInfo *pEnvInfo)
{
    if (!pEnvInfo || pEnvInfo->dwSize != sizeof *pEnvInfo || !pEnvInfo->wszAppId[0]) return ERR_PARAM;
    pthread_mutex_lock(&s_lock);
    s_env = *pEnvInfo;
    s_init = 1;
    pthread_mutex_unlock(&s_lock);
    return ERR_OK;
}

int SDK360_UnInit(void)
{
    pthread_mutex_lock(&s_lock);
    s_init = 0;
    s_generation++;
    pthread_mutex_unlock(&s_lock);
    return ERR_OK;
}

uint32_t SDK360_Pay(OderRequest *fpOrderRequest, OderResponse *fpOrderResponse, PayStatusCallback fnPayStatusCallBack)
{
    return start(fpOrderRequest, fpOrderResponse, NULL, fnPayStatusCallBack);
}

uint32_t SDK360_AsyncPay(OderRequest *fpOrderRequest, OrderResultCallback fnOrderResultCallback, PayStatusCallback fnPayStatusCallback)
{
    return start(fpOrderRequest, NULL, fnOrderResultCallback, fnPayStatusCallback);
}

int SDK360_CancelPay(uint32_t dwTicket)
{
    pthread_mutex_lock(&s_lock);
    s_cancelled[dwTicket % MAX_ORDERS] = dwTicket;
    pthread_mutex_unlock(&s_lock);
    return ERR_OK;
}
