using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;


namespace OWOKWrapper
{
    /// <summary>
    /// Wrapper Content Class
    /// </summary>
    public static class Content
    {
        #region User Defined Types
        /// <summary>
        /// Error codes returned by <see cref="Login"/>
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// These values must match the integers the native login functions return, because
            /// those results are cast straight to this enum.
            /// </summary>
            OK = 0,
            NO_LOGIN = 1,
            NO_LOGIN_DEACTIVATE = 2,
            NO_LOGIN_ERROR = 3
        };
        #endregion


        #region Imports
        /// <summary>
        /// Shows protected login form and returns additional data
        /// </summary>
        /// <param name="culture">one of: "de-DE", "en-GB", "nl-NL", "pl-PL", "fr-FR", "it-IT", "es-ES" </param>
        /// <param name="bufferUsername">see <see cref="LoginExt"/></param>
        /// <param name="sizeUsername">see <see cref="LoginExt"/></param>
        /// <param name="bufferOneTimePassword">see <see cref="LoginExt"/></param>
        /// <param name="sizeOneTimePassword">see <see cref="LoginExt"/></param>
        /// <param name="bufferErrorText">see <see cref="LoginExt"/></param>
        /// <param name="sizeErrorText">see <see cref="LoginExt"/></param>
        /// <param name="bufferProtectedText">see <see cref="LoginExt"/></param>
        /// <param name="sizeProtectedText">see <see cref="LoginExt"/></param>
        /// 
        /// <returns>see <see cref="LoginExt"/></returns>
        [DllImport("oi\\oiWrapper32.dll", EntryPoint = "OWOK_Login_Ext")]
        public static extern int OWOK_Login_Ext_32(
            string culture,
            StringBuilder bufferUsername, int sizeUsername,
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword,
            StringBuilder bufferErrorText, int sizeErrorText,
            StringBuilder bufferProtectedText, int sizeProtectedText
        );

        /// <summary>
        /// This uses the same entry point in the 64-bit library. Which import is called depends on
        /// the bitness of the running process.
        /// </summary>
        [DllImport("oi\\oiWrapper64.dll", EntryPoint = "OWOK_Login_Ext")]
        public static extern int OWOK_Login_Ext_64(
            string culture,
            StringBuilder bufferUsername, int sizeUsername,
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword,
            StringBuilder bufferErrorText, int sizeErrorText,
            StringBuilder bufferProtectedText, int sizeProtectedText
        );

        /// <summary>
        /// Shows protected login form and returns LoginData
        /// </summary>
        /// <param name="culture">one of: "de-DE", "en-GB", "nl-NL", "pl-PL", "fr-FR", "it-IT", "es-ES" </param>
        /// <param name="bufferUsername">see <see cref="Login"/></param>
        /// <param name="sizeUsername">see <see cref="Login"/></param>
        /// <param name="bufferOneTimePassword">see <see cref="Login"/></param>
        /// <param name="sizeOneTimePassword">see <see cref="Login"/></param>
        /// <param name="bufferErrorText">see <see cref="Login"/></param>
        /// <param name="sizeErrorText">see <see cref="Login"/></param>
        /// 
        /// <returns>Returns an int, see <see cref="ErrorCodes"/></returns>
        [DllImport("oi\\oiWrapper32.dll", EntryPoint = "OWOK_Login")]
        public static extern int OWOK_Login_32(
            string culture,
            StringBuilder bufferUsername, int sizeUsername,
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword,
            StringBuilder bufferErrorText, int sizeErrorText
        );

        /// <summary>
        /// This is the 64-bit counterpart of the plain login call, selected the same way.
        /// </summary>
        [DllImport("oi\\oiWrapper64.dll", EntryPoint = "OWOK_Login")]
        public static extern int OWOK_Login_64(
            string culture,
            StringBuilder bufferUsername, int sizeUsername,
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword,
            StringBuilder bufferErrorText, int sizeErrorText
        );

        /// <summary>
        /// Extracts user database and OTP by an external source
        /// </summary>
        /// <param name="sourceText">must be a text file, which contains submitter name and userdatabase separated by &lt;,&gt;</param>
        /// <param name="bufferUsername">see <see cref="ExtractCredentials"/></param>
        /// <param name="sizeUsername">see <see cref="ExtractCredentials"/></param>
        /// <param name="bufferOneTimePassword">see <see cref="ExtractCredentials"/></param>
        /// <param name="sizeOneTimePassword">see <see cref="ExtractCredentials"/></param>
        /// 
        /// <returns>see <see cref="ExtractCredentials"/></returns>
        [DllImport("oi\\oiWrapper32.dll", EntryPoint = "OWOK_ExtractCredentials")]
        public static extern bool OWOK_ExtractCredentials_32(
            string sourceText, 
            StringBuilder bufferUsername, int sizeUsername, 
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword
        );

        /// <summary>
        /// This is the 64-bit counterpart of the extraction call. The bool return uses the default
        /// Win32 BOOL marshalling.
        /// </summary>
        [DllImport("oi\\oiWrapper64.dll", EntryPoint = "OWOK_ExtractCredentials")]
        public static extern bool OWOK_ExtractCredentials_64(
            string sourceText, 
            StringBuilder bufferUsername, int sizeUsername, 
            StringBuilder bufferOneTimePassword, int sizeOneTimePassword
        );

        #endregion


        #region Public methods
        /// <summary>
        /// Encapsulates command for getting login data - uses protection
        /// </summary>
        /// <param name="culture">see <see cref="ErrorCodes"/></param>
        /// <param name="username">see <see cref="ErrorCodes"/></param>
        /// <param name="oneTimePassword">see <see cref="ErrorCodes"/></param>
        /// <param name="errorText">see <see cref="ErrorCodes"/></param>
        /// <param name="protectedText">see <see cref="ErrorCodes"/></param>
        /// 
        /// <returns>
        /// Returns an int, see <see cref="ErrorCodes"/>
        /// </returns>
        public static ErrorCodes LoginExt(string culture, out string username, out string oneTimePassword, out string errorText, out string protectedText)
        {
            // This stays OK only if the native call runs and itself returns 0.
            ErrorCodes bRet = ErrorCodes.OK;
            // The libraries are looked up relative to the executable's folder, not the working
            // directory.
            string applicationFolder = Path.GetDirectoryName(Application.ExecutablePath);
            // Each Capacity is passed as the buffer size, so the native side may write at most 500
            // characters here and 1000 for the error and protected text. Longer results depend on
            // the native side respecting that size.
            StringBuilder sbUsername = new StringBuilder(500);
            StringBuilder sbOneTimePassword = new StringBuilder(500);
            StringBuilder sbErrorText = new StringBuilder(1000);
            StringBuilder sbProtectedText = new StringBuilder(1000);

            // IntPtr.Size is 4 in a 32-bit process (4 * 8 = 32) and 8 in a 64-bit one. A 64-bit
            // process cannot load the 32-bit library, and the reverse is also true.
            if ((IntPtr.Size * 8) == 32)
            {
                try
                {
                    // Both the wrapper and oi32.dll must be present in the "oi" subfolder.
                    // Checking first turns a missing file into NO_LOGIN instead of a load
                    // exception.
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper32.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi32.dll")) == true))
                    {

                        bRet = (ErrorCodes)OWOK_Login_Ext_32(culture, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity, sbErrorText, sbErrorText.Capacity, sbProtectedText, sbProtectedText.Capacity);
                    }
                    else
                    {
                        bRet = ErrorCodes.NO_LOGIN;
                    }
                }
                catch (Exception ex)
                {
                    // Load or marshalling exceptions are reported through the error text. They are
                    // appended after anything the native side may already have written.
                    sbErrorText.AppendLine(ex.Message);
                    bRet = ErrorCodes.NO_LOGIN_ERROR;

                }
            }
            else
            {
                try
                {
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper64.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi64.dll")) == true))
                    {
                        // The 64-bit path follows the same rules with oiWrapper64.dll and
                        // oi64.dll.
                        bRet = (ErrorCodes)OWOK_Login_Ext_64(culture, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity, sbErrorText, sbErrorText.Capacity, sbProtectedText, sbProtectedText.Capacity);
                    }
                    else
                    {
                        bRet = ErrorCodes.NO_LOGIN;
                    }
                }
                catch (Exception ex)
                {
                    sbErrorText.AppendLine(ex.Message);
                    bRet = ErrorCodes.NO_LOGIN_ERROR;

                }
            }

            // All out values are always assigned. They are empty strings whenever the native call
            // did not run.
            username = sbUsername.ToString();
            oneTimePassword = sbOneTimePassword.ToString();
            errorText = sbErrorText.ToString();
            // The protected text is only filled by the extended call. Callers of Login never
            // receive it.
            protectedText = sbProtectedText.ToString();

            return bRet;
        }

        /// <summary>
        /// Encapsulates command for getting login data
        /// </summary>
        /// <param name="culture">see <see cref="ErrorCodes"/></param>
        /// <param name="username">see <see cref="ErrorCodes"/></param>
        /// <param name="oneTimePassword">see <see cref="ErrorCodes"/></param>
        /// <param name="errorText">see <see cref="ErrorCodes"/></param>
        /// 
        /// <returns>
        /// Returns an int, see <see cref="ErrorCodes"/>
        /// </returns>
        public static ErrorCodes Login(string culture, out string username, out string oneTimePassword, out string errorText)
        {
            // This method has the same flow as LoginExt, but without the protected text buffer.
            ErrorCodes bRet = ErrorCodes.OK;
            string applicationFolder = Path.GetDirectoryName(Application.ExecutablePath);
            StringBuilder sbUsername = new StringBuilder(500);
            StringBuilder sbOneTimePassword = new StringBuilder(500);
            StringBuilder sbErrorText = new StringBuilder(1000);
            
            if ((IntPtr.Size * 8) == 32)
            {
                try
                {
                    // Both files must exist in the "oi" subfolder under the executable's folder,
                    // or the result is NO_LOGIN.
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper32.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi32.dll")) == true))
                    {

                        bRet = (ErrorCodes)OWOK_Login_32(culture, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity, sbErrorText, sbErrorText.Capacity);
                    }
                    else
                    {
                        bRet = ErrorCodes.NO_LOGIN;
                    }
                }
                catch (Exception ex)
                {
                    // A caught exception yields NO_LOGIN_ERROR, with its message in the error
                    // text.
                    sbErrorText.AppendLine(ex.Message);
                    bRet = ErrorCodes.NO_LOGIN_ERROR;

                }
            }
            else
            {
                try
                {
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper64.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi64.dll")) == true))
                    {
                        bRet = (ErrorCodes)OWOK_Login_64(culture, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity, sbErrorText, sbErrorText.Capacity);
                    }
                    else
                    {
                        bRet = ErrorCodes.NO_LOGIN;
                    }
                }
                catch (Exception ex)
                {
                    sbErrorText.AppendLine(ex.Message);
                    bRet = ErrorCodes.NO_LOGIN_ERROR;

                }
            }

            username = sbUsername.ToString();
            oneTimePassword = sbOneTimePassword.ToString();
            errorText = sbErrorText.ToString();

            return bRet;
        }

        /// <summary>
        /// Extracts user database and OTP by an external source
        /// </summary>
        /// <param name="sourceText">must be a text file, which contains submitter name and userdatabase separated by &lt;,&gt;</param>
        /// <param name="username">given user string</param>
        /// <param name="oneTimePassword">given OTP string</param>
        /// 
        /// <returns>
        /// returns true upon success
        /// </returns>
        public static bool ExtractCredentials(string sourceText, out string username, out string oneTimePassword)
        {
            // The result is false when the files are missing, when any exception occurs, or when
            // the native call reports failure. No error text is produced in any of these cases.
            bool bRet = false;
            string applicationFolder = Path.GetDirectoryName(Application.ExecutablePath);
            StringBuilder sbUsername = new StringBuilder(500);
            StringBuilder sbOneTimePassword = new StringBuilder(500);
            
            if ((IntPtr.Size * 8) == 32)
            {
                try
                {
                    // The same files in the "oi" subfolder that the import loads, as for Login.
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper32.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi32.dll")) == true))
                    {

                        bRet = OWOK_ExtractCredentials_32(sourceText, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity);
                    }
                    else
                    {
                        bRet = false;
                    }
                }
                catch
                {
                    // The exception is discarded here; callers only see false.
                    bRet = false;

                }
            }
            else
            {
                try
                {
                    if ((File.Exists(Path.Combine(applicationFolder, "oi\\oiWrapper64.dll")) == true) &&
                         (File.Exists(Path.Combine(applicationFolder, "oi\\oi64.dll")) == true))
                    {
                        bRet = OWOK_ExtractCredentials_64(sourceText, sbUsername, sbUsername.Capacity, sbOneTimePassword, sbOneTimePassword.Capacity);
                    }
                    else
                    {
                        bRet = false;
                    }
                }
                catch
                {
                    bRet = false;

                }
            }

            // The out values are always assigned. They are empty when the native call did not run
            // or wrote nothing.
            username = sbUsername.ToString();
            oneTimePassword = sbOneTimePassword.ToString();

            return bRet;
        }
        #endregion
    }
}
