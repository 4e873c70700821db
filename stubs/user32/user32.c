/*
 * Stand-in for the one Windows user32 call the program makes (user32.dll's SendMessage), used
 * under Mono instead of Mono's own mapping of user32, which answers every message with 0.
 *
 * - LVM_GETCOLUMNORDERARRAY: the list views never reorder their columns, so the order of the
 *   wParam columns is their own order, 0, 1, 2, ...; returns nonzero as for success.
 * - Any other message has no window to go to here and returns 0.
 *
 * Build: gcc -shared -fPIC -o libuser32.so user32.c
 */
#include <stdint.h>

#define LVM_GETCOLUMNORDERARRAY 0x103B

intptr_t SendMessage(void *window, int message, intptr_t wParam, intptr_t lParam)
{
    if (message == LVM_GETCOLUMNORDERARRAY && lParam != 0) {
        int *order = (int *)lParam;
        for (intptr_t i = 0; i < wParam; i++)
            order[i] = (int)i;
        return 1;
    }
    return 0;
}
