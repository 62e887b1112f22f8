// Stand-in for the welvabex SDK's native library (libwelvabex): the four SdkLoader entry points.
// Built by Game.csproj with gcc into libwelvabex.so beside Game.dll, where the DllImport("welvabex") finds it.
#define _GNU_SOURCE
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <unistd.h>

typedef void (*RequestAppThreadFunc)(void);

static RequestAppThreadFunc requestAppThread;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char *searchPaths[16];
static int searchPathCount;
// Work waiting for the app thread: how many "init finished" jobs are queued.
static int pendingInits;

static void logThread(const char *what)
{
    long tid = syscall(SYS_gettid);
    fprintf(stderr, "[welvabex] %s on thread %ld (%s)\n", what, tid, tid == getpid() ? "main thread" : "not the main thread");
}

void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc func)
{
    pthread_mutex_lock(&lock);
    requestAppThread = func;
    pthread_mutex_unlock(&lock);
}

void Welvabex_SdkLoader_addSearchPath(const char *path)
{
    pthread_mutex_lock(&lock);
    if (path != NULL && searchPathCount < 16)
    {
        searchPaths[searchPathCount++] = strdup(path);
    }
    pthread_mutex_unlock(&lock);
}

// The SDK's own thread: it finishes init there, queues the rest for the app thread and asks for it.
static void *sdkThread(void *arg)
{
    (void)arg;
    logThread("init");
    pthread_mutex_lock(&lock);
    pendingInits++;
    RequestAppThreadFunc request = requestAppThread;
    pthread_mutex_unlock(&lock);
    if (request != NULL)
    {
        request();
    }
    else
    {
        fprintf(stderr, "[welvabex] no request-app-thread callback set\n");
    }
    return NULL;
}

void Welvabex_SdkLoader_init(void)
{
    pthread_t thread;
    if (pthread_create(&thread, NULL, sdkThread, NULL) == 0)
    {
        pthread_detach(thread);
    }
    else
    {
        fprintf(stderr, "[welvabex] could not start the SDK thread\n");
    }
}

void Welvabex_SdkLoader_dispatchAppThread(void)
{
    pthread_mutex_lock(&lock);
    int jobs = pendingInits;
    int paths = searchPathCount;
    pendingInits = 0;
    pthread_mutex_unlock(&lock);
    logThread("dispatchAppThread");
    for (int i = 0; i < jobs; i++)
    {
        fprintf(stderr, "[welvabex] SDK started (%d search paths)\n", paths);
    }
}
