/*
 * Stand-in for the card reader library (oi/oiWrapper64.dll with oi/oi64.dll): OWOK_Login and
 * OWOK_Login_Ext as OWOKWrapper.Content declares them.
 *
 * The "card" is a text file named by the environment variable CARD_FILE: its first line is the
 * user name, its second line the one-time password. Without that file the login fails with
 * NO_LOGIN_ERROR and an error text.
 * Build: gcc -shared -fPIC -o oiWrapper64.dll oi.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { OK = 0, NO_LOGIN = 1, NO_LOGIN_DEACTIVATE = 2, NO_LOGIN_ERROR = 3 };

/* Reads one line of the card file into buffer, without its line break. */
static int read_line(FILE *card, char *buffer, int size)
{
    if (size <= 0 || fgets(buffer, size, card) == NULL)
        return 0;
    buffer[strcspn(buffer, "\r\n")] = '\0';
    return buffer[0] != '\0';
}

int OWOK_Login(const char *culture, char *userName, int userNameSize, char *oneTimePassword,
               int oneTimePasswordSize, char *errorText, int errorTextSize)
{
    const char *path = getenv("CARD_FILE");
    FILE *card = path ? fopen(path, "r") : NULL;
    int ok;
    (void)culture;
    userName[0] = oneTimePassword[0] = errorText[0] = '\0';
    if (card == NULL)
    {
        snprintf(errorText, errorTextSize, "No card found in the card reader.");
        return NO_LOGIN_ERROR;
    }
    ok = read_line(card, userName, userNameSize) && read_line(card, oneTimePassword, oneTimePasswordSize);
    fclose(card);
    if (!ok)
    {
        userName[0] = oneTimePassword[0] = '\0';
        snprintf(errorText, errorTextSize, "The card could not be read.");
        return NO_LOGIN_ERROR;
    }
    return OK;
}

int OWOK_Login_Ext(const char *culture, char *userName, int userNameSize, char *oneTimePassword,
                   int oneTimePasswordSize, char *errorText, int errorTextSize, char *protectedText,
                   int protectedTextSize)
{
    if (protectedTextSize > 0)
        protectedText[0] = '\0';
    return OWOK_Login(culture, userName, userNameSize, oneTimePassword, oneTimePasswordSize, errorText, errorTextSize);
}
