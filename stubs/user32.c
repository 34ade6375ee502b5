/*
 * Stand-in for the host's window: Windows User32 SendMessage, as the overlay host receives it.
 * Not the real host (a Windows overlay program): it prints each message the plug-in sends, one line each,
 * as "hwnd=H data=D text" (WM_COPYDATA) or "hwnd=H msg=0xN" (any other message), texts as UTF-8.
 * Built as libUser32.so beside Host.exe, where Mono binds DllImport("User32.dll") to it.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_COPYDATA 0x004A
#define WM_OPENASCII 0x405
#define WM_CLOSEASCII 0x406
#define MAX_LAST 64

typedef struct
{
    intptr_t dwData;
    int cbData;
    void *lpData;
} COPYDATASTRUCT;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
/* WM_OPENASCII 之后, WM_CLOSEASCII 之前, 字符串是窄字符 */
static int narrow = 0;
/* 每个窗口和 dwData 最后打印的文本 */
static struct
{
    int hwnd;
    intptr_t data;
    char *text;
} last[MAX_LAST];
static int lastCount = 0;

static char *fromWide(const uint16_t *w)
{
    size_t n = 0;
    while (w[n])
    {
        n++;
    }
    char *out = malloc(n * 3 + 1);
    unsigned char *p = (unsigned char *)out;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        }
        if (c < 0x80)
        {
            *p++ = c;
        }
        else if (c < 0x800)
        {
            *p++ = 0xC0 | (c >> 6);
            *p++ = 0x80 | (c & 0x3F);
        }
        else if (c < 0x10000)
        {
            *p++ = 0xE0 | (c >> 12);
            *p++ = 0x80 | ((c >> 6) & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
        else
        {
            *p++ = 0xF0 | (c >> 18);
            *p++ = 0x80 | ((c >> 12) & 0x3F);
            *p++ = 0x80 | ((c >> 6) & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* 文本与上次相同时返回 0, 否则记住它并返回 1 */
static int remember(int hwnd, intptr_t data, char *text)
{
    int i;
    for (i = 0; i < lastCount; i++)
    {
        if (last[i].hwnd == hwnd && last[i].data == data)
        {
            break;
        }
    }
    if (i == MAX_LAST)
    {
        i = 0;
    }
    else if (i == lastCount)
    {
        lastCount++;
    }
    else if (strcmp(last[i].text, text) == 0)
    {
        free(text);
        return 0;
    }
    free(last[i].text);
    last[i].hwnd = hwnd;
    last[i].data = data;
    last[i].text = text;
    return 1;
}

/* 示例宿主把 ASCII 交给插件时调用: 宿主从此按窄字符读取字符串 */
void readNarrow(void)
{
    pthread_mutex_lock(&lock);
    narrow = 1;
    pthread_mutex_unlock(&lock);
}

int SendMessage(int hWnd, int Msg, int wParam, COPYDATASTRUCT *cds)
{
    pthread_mutex_lock(&lock);
    if (Msg != WM_COPYDATA)
    {
        if (Msg == WM_OPENASCII || Msg == WM_CLOSEASCII)
        {
            narrow = Msg == WM_OPENASCII;
        }
        printf("hwnd=%d msg=0x%x\n", hWnd, Msg);
    }
    else
    {
        char *text = narrow ? strdup(cds->lpData) : fromWide(cds->lpData);
        if (remember(hWnd, cds->dwData, text))
        {
            printf("hwnd=%d data=%ld ", hWnd, (long)cds->dwData);
            for (char *c = text; *c; c++)
            {
                if (*c == '\r')
                {
                    fputs("\\r", stdout);
                }
                else if (*c == '\n')
                {
                    fputs("\\n", stdout);
                }
                else
                {
                    putchar(*c);
                }
            }
            putchar('\n');
        }
    }
    fflush(stdout);
    pthread_mutex_unlock(&lock);
    return 0;
}
