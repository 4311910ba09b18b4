/* Stand-in for the Windows common file dialogs (Comdlg32.dll): no dialog is shown. It answers with
 * the path set by SetDialogAnswer (the Player's `file PATH` command) or, when none is set, by the
 * GAME_DIALOG_FILE environment variable; with neither it answers false, as a cancelled dialog does. */
#include <stdlib.h>
#include <string.h>

/* The OPENFILENAME layout that ChinarFileDlog (src/) fills. */
typedef struct {
    int structSize; void *dlgOwner; void *instance; char *filter; char *customFilter;
    int maxCustFilter; int filterIndex; char *file; int maxFile; char *fileTitle;
    int maxFileTitle; char *initialDir; char *title; int flags; short fileOffset;
    short fileExtension; char *defExt; void *custData; void *hook; char *templateName;
    void *reservedPtr; int reservedInt; int flagsEx;
} FileDlg;

static char answer[4096];

void SetDialogAnswer(const char *path) {
    strncpy(answer, path ? path : "", sizeof answer - 1);
}

static int Answer(FileDlg *dlg) {
    const char *path = answer[0] ? answer : getenv("GAME_DIALOG_FILE");
    if (path == NULL || path[0] == 0 || dlg->file == NULL || dlg->maxFile <= 0) return 0;
    strncpy(dlg->file, path, (size_t)dlg->maxFile - 1);
    dlg->file[dlg->maxFile - 1] = 0;
    return 1;
}

int GetOpenFileName(FileDlg *dlg) { return Answer(dlg); }
int GetSaveFileName(FileDlg *dlg) { return Answer(dlg); }
