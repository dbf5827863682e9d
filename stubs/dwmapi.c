/* Stand-in for Windows' dwmapi.dll (the Desktop Window Manager), built as libdwmapi.so for Mono:
   DwmGetWindowAttribute always fails (non-zero), so KyForm falls back to the window's Bounds. */
int DwmGetWindowAttribute(void *hwnd, int attr, void *value, int size) { return 1; }
