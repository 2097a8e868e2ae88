/*
 * Stand-in for Hz2Py.dll, the Chinese-to-pinyin library that FormGMail calls through DllImport.
 * The build compiles it to libHz2Py.so beside the program, where Mono finds it for "Hz2Py.dll".
 * It hands each Chinese character on to ICU's Han-Latin transliterator; any other character
 * passes through as it is. Mono passes the CharSet.Ansi strings as UTF-8 both ways.
 *
 *   _PyOfHz("张三丰", out)     -> "zhangsanfeng"  (syllables joined, lower case, no tone marks)
 *   _PyHeadOfHz("张三丰", out) -> "zsf"           (first letter of each syllable)
 */
#include <string.h>
#include <unicode/utf8.h>
#include <unicode/uscript.h>
#include <unicode/ustring.h>
#include <unicode/utrans.h>

/* The callers pass a new StringBuilder(), capacity 16: Mono gives its out buffer room for 16
 * bytes and the NUL. Writing more would overwrite memory, so a longer result is cut there. */
#define OUT_MAX 16

static UTransliterator *han_latin(void)
{
    static UTransliterator *trans;
    if (trans == NULL) {
        UErrorCode status = U_ZERO_ERROR;
        UChar id[64];
        u_uastrcpy(id, "Han-Latin; Latin-ASCII");
        trans = utrans_openU(id, -1, UTRANS_FORWARD, NULL, 0, NULL, &status);
        if (U_FAILURE(status))
            trans = NULL;
    }
    return trans;
}

/* Writes the pinyin letters of one Chinese character into syllable; returns their count. */
static int pinyin_of(UChar32 c, char *syllable, int size)
{
    UChar text[32];
    int32_t length = 0, limit, i;
    int n = 0;
    UErrorCode status = U_ZERO_ERROR;
    UTransliterator *trans = han_latin();
    UBool error = 0;

    if (trans == NULL)
        return 0;
    U16_APPEND(text, length, 32, c, error);
    limit = length;
    utrans_transUChars(trans, text, &length, 32, 0, &limit, &status);
    if (U_FAILURE(status))
        return 0;
    for (i = 0; i < length && n < size; i++) {
        if (text[i] >= 'a' && text[i] <= 'z')
            syllable[n++] = (char)text[i];
        else if (text[i] >= 'A' && text[i] <= 'Z')
            syllable[n++] = (char)(text[i] - 'A' + 'a');
    }
    return n;
}

static void convert(const char *in, char *out, int head_only)
{
    int32_t length = (int32_t)strlen(in), i = 0;
    int written = 0;

    while (i < length) {
        char piece[32];
        int n = 0, start = i;
        UChar32 c;
        UErrorCode status = U_ZERO_ERROR;

        U8_NEXT(in, i, length, c);
        if (c >= 0 && uscript_getScript(c, &status) == USCRIPT_HAN && U_SUCCESS(status))
            n = pinyin_of(c, piece, (int)sizeof piece);
        if (n == 0) {
            n = i - start;
            memcpy(piece, in + start, n);
        } else if (head_only) {
            n = 1;
        }
        if (written + n > OUT_MAX)
            break;
        memcpy(out + written, piece, n);
        written += n;
    }
    out[written] = '\0';
}

void _PyOfHz(const char *in, char *out)
{
    convert(in ? in : "", out, 0);
}

void _PyHeadOfHz(const char *in, char *out)
{
    convert(in ? in : "", out, 1);
}
