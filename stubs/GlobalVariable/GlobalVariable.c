/*
 * Stand-in for the host platform's global-variable library (GlobalVariable.dll), which cannot be had here.
 * It exports the GV_* entry points that FENBEREL/src/FENBEREL/UseGvData.cs imports, with the
 * signatures declared there, and keeps the values in this process's memory:
 * booleans, integers, floats, doubles and strings by index and by name. Named variables are numbered
 * in the order they were first set (the ...ByNum look-ups); the reset calls drop all named variables of
 * one type. A missing name or number gives back the error value the caller passes.
 * Returned strings are copied into a per-thread buffer that stays valid until that thread's next call.
 * Build: gcc -shared -fPIC -O2 -o libGlobalVariable.so GlobalVariable.c -lpthread
 */
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

enum { K_BOOL, K_INT, K_FLT, K_DBL, K_STR, K_COUNT };

typedef union
{
    int i;
    float f;
    double d;
    char *s;
} Value;

typedef struct
{
    Value *vals;
    int count;
} IndexStore;

typedef struct
{
    char **names;
    Value *vals;
    int count;
    int cap;
} NameStore;

static IndexStore indexed[K_COUNT];
static NameStore named[K_COUNT];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static __thread char *retBuf = NULL;

static char *dupStr(const char *s)
{
    return strdup(s ? s : "");
}

static const char *retStr(const char *s)
{
    size_t n;
    char *p;

    if (s == NULL)
        return NULL;
    n = strlen(s) + 1;
    p = realloc(retBuf, n);
    if (p == NULL)
        return NULL;
    retBuf = p;
    memcpy(retBuf, s, n);
    return retBuf;
}

/* Slot of an index for writing, growing the store; NULL for a negative index or no memory. */
static Value *indexSlot(int kind, int iLocation)
{
    IndexStore *st = &indexed[kind];

    if (iLocation < 0)
        return NULL;
    if (iLocation >= st->count)
    {
        int n = iLocation + 1;
        Value *v = realloc(st->vals, n * sizeof(Value));
        if (v == NULL)
            return NULL;
        memset(v + st->count, 0, (n - st->count) * sizeof(Value));
        st->vals = v;
        st->count = n;
    }
    return &st->vals[iLocation];
}

/* Value at an index for reading; NULL when the index was never set. */
static Value *indexGet(int kind, int iLocation)
{
    IndexStore *st = &indexed[kind];
    return (iLocation >= 0 && iLocation < st->count) ? &st->vals[iLocation] : NULL;
}

static int nameFind(int kind, const char *name)
{
    NameStore *st = &named[kind];
    int i;

    if (name == NULL)
        return -1;
    for (i = 0; i < st->count; i++)
    {
        if (strcmp(st->names[i], name) == 0)
            return i;
    }
    return -1;
}

/* Number of a name for writing, adding it at the end when new; -1 on failure. */
static int nameSlot(int kind, const char *name)
{
    NameStore *st = &named[kind];
    int i = nameFind(kind, name);

    if (i >= 0 || name == NULL)
        return i;
    if (st->count == st->cap)
    {
        int cap = st->cap ? st->cap * 2 : 16;
        char **names = realloc(st->names, cap * sizeof(char *));
        Value *vals;
        if (names == NULL)
            return -1;
        st->names = names;
        vals = realloc(st->vals, cap * sizeof(Value));
        if (vals == NULL)
            return -1;
        st->vals = vals;
        st->cap = cap;
    }
    st->names[st->count] = dupStr(name);
    memset(&st->vals[st->count], 0, sizeof(Value));
    return st->count++;
}

static Value *nameGet(int kind, const char *name)
{
    int i = nameFind(kind, name);
    return i >= 0 ? &named[kind].vals[i] : NULL;
}

static Value *numGet(int kind, int num)
{
    return (num >= 0 && num < named[kind].count) ? &named[kind].vals[num] : NULL;
}

static int resetNamed(int kind)
{
    NameStore *st = &named[kind];
    int i, n;

    pthread_mutex_lock(&lock);
    n = st->count;
    for (i = 0; i < n; i++)
    {
        free(st->names[i]);
        if (kind == K_STR)
            free(st->vals[i].s);
    }
    st->count = 0;
    pthread_mutex_unlock(&lock);
    return n;
}

/* ---- by index ---- */

#define SET_INDEXED(kind, field, val)                 \
    Value *v;                                         \
    pthread_mutex_lock(&lock);                        \
    v = indexSlot(kind, iLocation);                   \
    if (v != NULL)                                    \
        v->field = (val);                             \
    pthread_mutex_unlock(&lock);                      \
    return v != NULL ? iLocation : -1;

#define GET_INDEXED(type, kind, field)                \
    Value *v;                                         \
    type r;                                           \
    pthread_mutex_lock(&lock);                        \
    v = indexGet(kind, iLocation);                    \
    r = v != NULL ? v->field : 0;                     \
    pthread_mutex_unlock(&lock);                      \
    return r;

int GV_SetBoolean(int iLocation, int bVal) { SET_INDEXED(K_BOOL, i, bVal != 0) }
int GV_SetInteger(int iLocation, int iVal) { SET_INDEXED(K_INT, i, iVal) }
int GV_SetFloat(int iLocation, float fVal) { SET_INDEXED(K_FLT, f, fVal) }
int GV_SetDouble(int iLocation, double dValue) { SET_INDEXED(K_DBL, d, dValue) }

int GV_SetString(int iLocation, const char *sVal)
{
    Value *v;
    pthread_mutex_lock(&lock);
    v = indexSlot(K_STR, iLocation);
    if (v != NULL)
    {
        free(v->s);
        v->s = dupStr(sVal);
    }
    pthread_mutex_unlock(&lock);
    return v != NULL ? iLocation : -1;
}

int GV_GetBoolean(void **pEL, int iLocation) { (void)pEL; GET_INDEXED(int, K_BOOL, i) }
int GV_GetInteger(int iLocation) { GET_INDEXED(int, K_INT, i) }
float GV_GetFloat(int iLocation) { GET_INDEXED(float, K_FLT, f) }
double GV_GetDouble(int iLocation) { GET_INDEXED(double, K_DBL, d) }

const char *GV_GetString(int iLocation)
{
    Value *v;
    const char *r;
    pthread_mutex_lock(&lock);
    v = indexGet(K_STR, iLocation);
    r = retStr(v != NULL && v->s != NULL ? v->s : "");
    pthread_mutex_unlock(&lock);
    return r;
}

/* ---- by name ---- */

#define SET_NAMED(kind, field, val)                   \
    int n;                                            \
    pthread_mutex_lock(&lock);                        \
    n = nameSlot(kind, name);                         \
    if (n >= 0)                                       \
        named[kind].vals[n].field = (val);            \
    pthread_mutex_unlock(&lock);                      \
    return n;

/* Value by name (lookup = nameGet) or by number (lookup = numGet), or the caller's error value. */
#define GET_NAMED(type, kind, field, lookup, key, err) \
    Value *v;                                         \
    type r;                                           \
    pthread_mutex_lock(&lock);                        \
    v = lookup(kind, key);                            \
    r = v != NULL ? v->field : (err);                 \
    pthread_mutex_unlock(&lock);                      \
    return r;

int GV_SetNamedBool(const char *name, int bVal) { SET_NAMED(K_BOOL, i, bVal != 0) }
int GV_SetNamedInt(const char *name, int iVal) { SET_NAMED(K_INT, i, iVal) }
int GV_SetNamedFloat(const char *name, float fVal) { SET_NAMED(K_FLT, f, fVal) }
int GV_SetNamedDouble(const char *name, double dVal) { SET_NAMED(K_DBL, d, dVal) }

int GV_SetNamedString(const char *name, const char *sVal)
{
    int n;
    pthread_mutex_lock(&lock);
    n = nameSlot(K_STR, name);
    if (n >= 0)
    {
        free(named[K_STR].vals[n].s);
        named[K_STR].vals[n].s = dupStr(sVal);
    }
    pthread_mutex_unlock(&lock);
    return n;
}

int GV_ResetAllNmdBools(void) { return resetNamed(K_BOOL); }
int GV_ResetAllNmdInts(void) { return resetNamed(K_INT); }
int GV_ResetAllNmdFlts(void) { return resetNamed(K_FLT); }
int GV_ResetAllNmdDbls(void) { return resetNamed(K_DBL); }
int GV_ResetAllNmdStrs(void) { return resetNamed(K_STR); }

int GV_GetNamedBool(void **pEL, const char *name) { (void)pEL; GET_NAMED(int, K_BOOL, i, nameGet, name, 0) }
int GV_GetNamedBoolByNum(void **pEL, int num) { (void)pEL; GET_NAMED(int, K_BOOL, i, numGet, num, 0) }
int GV_GetNamedInt(const char *name, int err) { GET_NAMED(int, K_INT, i, nameGet, name, err) }
int GV_GetNamedIntByNum(int num, int err) { GET_NAMED(int, K_INT, i, numGet, num, err) }
float GV_GetNamedFloat(const char *name, float err) { GET_NAMED(float, K_FLT, f, nameGet, name, err) }
float GV_GetNamedFltByNum(int num, float err) { GET_NAMED(float, K_FLT, f, numGet, num, err) }
double GV_GetNamedDouble(const char *name, double err) { GET_NAMED(double, K_DBL, d, nameGet, name, err) }
double GV_GetNamedDblByNum(int num, double err) { GET_NAMED(double, K_DBL, d, numGet, num, err) }

const char *GV_GetNamedString(const char *name, const char *err)
{
    Value *v;
    const char *r;
    pthread_mutex_lock(&lock);
    v = nameGet(K_STR, name);
    r = retStr(v != NULL ? v->s : err);
    pthread_mutex_unlock(&lock);
    return r;
}

const char *GV_GetNamedStrByNum(int num, const char *err)
{
    Value *v;
    const char *r;
    pthread_mutex_lock(&lock);
    v = numGet(K_STR, num);
    r = retStr(v != NULL ? v->s : err);
    pthread_mutex_unlock(&lock);
    return r;
}

/* ---- names by number ---- */

static const char *nameByNum(int kind, int num, const char *err)
{
    const char *r;
    pthread_mutex_lock(&lock);
    r = retStr((num >= 0 && num < named[kind].count) ? named[kind].names[num] : err);
    pthread_mutex_unlock(&lock);
    return r;
}

const char *GV_GetBoolNameByNum(int num, const char *err) { return nameByNum(K_BOOL, num, err); }
const char *GV_GetIntNameByNum(int num, const char *err) { return nameByNum(K_INT, num, err); }
const char *GV_GetFltNameByNum(int num, const char *err) { return nameByNum(K_FLT, num, err); }
const char *GV_GetDblNameByNum(int num, const char *err) { return nameByNum(K_DBL, num, err); }
const char *GV_GetStrNameByNum(int num, const char *err) { return nameByNum(K_STR, num, err); }
