/* Stand-in for Windows' user32.dll: the functions HelpViewerInvoker calls; it moves no window. */
int SetForegroundWindow(void *hWnd) { return 1; }
int ShowWindow(void *hWnd, int nCmdShow) { return 1; }
int IsIconic(void *hWnd) { return 0; }
