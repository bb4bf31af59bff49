/* Stand-in for Windows' user32.dll: the three functions HelpViewerInvoker calls. No window is raised or restored. */
int SetForegroundWindow(void *hWnd) { return 1; }
int ShowWindow(void *hWnd, int nCmdShow) { return 1; }
int IsIconic(void *hWnd) { return 0; }
