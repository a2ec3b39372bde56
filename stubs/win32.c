/* Stand-in for Windows calls Mono lacks: SystemParametersInfo (user32), HtmlHelpW (the HTML help
   viewer) and AESTrainingDoc (the training-document viewer). The viewers are host programs and
   are not rebuilt: the calls print what would be shown. */
#include <stdio.h>

int SystemParametersInfo(int action, int param, int pvParam, int winIni)
{
    return 1;
}

int HtmlHelpW(int hwnd, const unsigned short *file, int command, int data)
{
    printf("help: ");
    for (; file != NULL && *file != 0; file++)
    {
        putchar(*file < 128 ? (char)*file : '?');
    }
    printf(" (command %d)\n", command);
    fflush(stdout);
    return 0;
}

int AESTrainingDoc(const char *product, const char *version)
{
    printf("training: %s %s\n", product, version);
    fflush(stdout);
    return 0;
}
