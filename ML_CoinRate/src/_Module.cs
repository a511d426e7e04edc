/*
 * Static helpers for registry values, files and folders, delays and number parsing. Nearly every
 * helper wraps its work in a catch-all and turns a failure into a plain result ("", false, -1 or
 * the caller's default) instead of throwing, so callers check return values rather than handle
 * errors. The CURRENT_USER helpers open their key with CreateSubKey, which means even a read can
 * create an empty key.
 */
using Microsoft.Win32;

namespace ML_CoinRate
{
    public static class _MODULE
    {
        public static bool CheckRegistryCurrentUser(string oKey, string oName)
        {
            bool bValue = true;
            try
            {
                // CreateSubKey opens the key for writing and creates it if it is absent, so this
                // check can leave an empty key behind; the result only says whether the named
                // value exists.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(oKey);
                object val = rk.GetValue(oName);

                if (val == null)
                    bValue = false;
                else
                    bValue = true;
            }
            catch
            {
                bValue = false;
            }

            return bValue;
        }

        public static string GetRegistryCurrentUser(string oKey, string oName)
        {
            string sValue = "";

            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(oKey);
                object val = rk.GetValue(oName);
                if (val != null)
                    sValue = val.ToString();
            }
            catch { }

            // A missing key, a missing value and an error all give ""; Trim keeps surrounding
            // spaces in the stored text from reaching callers.
            return sValue.Trim();
        }

        public static void SetRegistryCurrentUser(string oKey, string oName, string oValue)
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(oKey);
                // A string argument is stored as a string value, and an existing value of that
                // name is replaced.
                rk.SetValue(oName, oValue);
            }
            catch { }
        }

        public static void DelRegistryCurrentUser(string oKey, string oName)
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(oKey);
                // DeleteValue throws when the value is absent; the catch makes deleting a missing
                // value a silent no-op.
                rk.DeleteValue(oName);
            }
            catch { }
        }

        /// <summary>
        ///  LocalMachine
        /// </summary>
        public static string GetRegistryLocalMachine(string oKey, string oName)
        {
            string sValue = "";
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(oKey);
                // A missing key or value gives null. The failure that follows is caught, so the
                // result is "".
                sValue = rk.GetValue(oName).ToString();
            }
            catch { }

            return sValue.Trim();
        }

        public static void SetRegistryLocalMachine(string oKey, string oName, string oValue)
        {
            try
            {
                // Writing under LocalMachine normally needs administrator rights; without them the
                // exception is caught and nothing is written.
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(oKey);
                rk.SetValue(oName, oValue);
            }
            catch { }
        }

        public static void DelRegistryLocalMachine(string oKey, string oName)
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.CreateSubKey(oKey);
                rk.DeleteValue(oName);
            }
            catch { }
        }

        /// <summary>
        /// CURRENT_USER or LOCAL_MACHINE
        /// </summary>
        public static string GetRegistryAll(string oWhere, string oKey, string oName)
        {
            string sVal = "";

            RegistryKey rk = null;
            try
            {
                // ToUpper makes the location name case-insensitive. Any other name leaves rk null,
                // so GetValue throws, the catch runs, and the result is "".
                if (oWhere.ToUpper() == "CURRENT_USER")
                    rk = Registry.CurrentUser.CreateSubKey(oKey);
                else if (oWhere.ToUpper() == "LOCAL_MACHINE")
                    rk = Registry.LocalMachine.OpenSubKey(oKey);

                object val = rk.GetValue(oName);
                if (val != null)
                    sVal = val.ToString();
            }
            catch { }

            return sVal.Trim();
        }

        /* FOLDER FILE */

        /// <summary>
        /// 해당 경로에 폴더가 없으면 폴더를 생성합니다.
        /// </summary>
        public static bool DIRECTORY_CREATE(string oPath)
        {
            bool bCheck = false;
            try
            {
                if (Directory.Exists(oPath) == false)
                    Directory.CreateDirectory(oPath);
            }
            catch { }

            try
            {
                // The result comes from checking the folder again, so it is true when the folder
                // already existed and false when creation failed.
                if (Directory.Exists(oPath) == true)
                    bCheck = true;
            }
            catch { }

            return bCheck;
        }

        public static bool FILE_EXIST(string ofile)
        {
            bool rc = false;

            try
            {
                if (File.Exists(ofile) == true)
                {
                    rc = true;
                }
            }
            catch { }

            return rc;
        }

        public static bool FILE_COPY(string oFile1, string oFile2, bool oReplace)
        {
            bool bValue = false;
            try
            {
                // Clearing the attributes first lets a read-only destination be replaced. With
                // oReplace false, an existing destination makes Copy throw and the result stays
                // false.
                if (File.Exists(oFile2) == true)
                    File.SetAttributes(oFile2, FileAttributes.Normal);

                File.Copy(oFile1, oFile2, oReplace);

                bValue = true;
            }
            catch { }

            return bValue;
        }

        public static bool FILE_MOVE(string oFile1, string oFile2)
        {
            // The destination is deleted first because the two-argument File.Move refuses to
            // overwrite; if that delete fails, no move is tried.
            bool bValue = false;

            // BackUp File Delete
            if (FILE_DELETE(oFile2) == false)
                return bValue;

            // The move's own exception is swallowed; success is judged afterwards by the source
            // being gone and the destination being present.
            try
            {
                File.Move(oFile1, oFile2);
            }
            catch { }

            // Copy File Delete
            if (File.Exists(oFile1) == true)
                return false;

            if (File.Exists(oFile2) == false)
                return false;

            return true;
        }

        public static bool FILE_DELETE(string ofile)
        {
            bool rc = false;

            try
            {
                if (File.Exists(ofile) == true)
                {
                    File.SetAttributes(ofile, FileAttributes.Normal);
                    File.Delete(ofile);
                    // Checking again after Delete makes the result reflect whether the file is
                    // really gone; a file that was absent to begin with counts as success.
                    if (File.Exists(ofile) == false)
                        rc = true;
                    else
                        rc = false;
                }
                else
                    rc = true;
            }
            catch (Exception ex)
            {
                // The error goes to the console instead of the caller, and rc stays false.
                Console.WriteLine(ex.ToString());
            }

            return rc;
        }

        public static void FILE_DELETE_WAIT(string oFile, int oMax)
        {
            try
            {
                int idx = 0;
                // Makes up to oMax passes. Each pass that still finds the file waits about a
                // second and then deletes it; once it is gone the remaining passes only loop. A
                // delete that throws leaves the loop, so it is not retried.
                while (idx < oMax)
                {
                    idx++;
                    if (File.Exists(oFile) == true)
                    {
                        DELAY_TIME_TIMER(1);
                        File.SetAttributes(oFile, FileAttributes.Normal);
                        File.Delete(oFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public static long GET_FILESIZE(string ofile)
        {
            // -1 marks a missing or unreadable file, which keeps it distinct from an empty file's
            // 0.
            long lSize = -1;
            try
            {
                FileInfo fi = new FileInfo(ofile);
                lSize = fi.Length;
            }
            catch { }
            return lSize;
        }

        /* Delay */

        public static void DELAY_TIME_SLEEP(int pSeconds)
        {
            try
            {
                for (int i = 0; i < pSeconds; i++)
                {
                    // Five 200 ms sleeps make about one second per unit, and DoEvents keeps the
                    // window handling messages in between.
                    for (int j = 0; j < 5; j++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(200);
                    }
                }
            }
            catch { }
        }

        public static void DELAY_TIME_TIMER(int pSeconds)
        {
            // The deadline follows the wall clock. The do-while pumps messages at least once even
            // for 0 or negative seconds, then every 100 ms until the deadline passes.
            DateTime DelayTimer = System.DateTime.Now + TimeSpan.FromSeconds(pSeconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            while (DateTime.Now < DelayTimer);
        }

        public static int STRING_TO_INTEGER(string oNumber, int oDefault)
        {
            int nValue = oDefault;
            try
            {
                // TryParse sets the out value to 0 when it fails, so the default has to be
                // restored: "abc" or "" returns oDefault.
                bool rc = int.TryParse(oNumber, out nValue);
                if (rc == false)
                    nValue = oDefault;
            }
            catch { }
            return nValue;
        }

        public static double STRING_TO_DOUBLE(string oNumber, double oDefault)
        {
            double dValue = oDefault;
            try
            {
                // double.TryParse uses the current culture, so the accepted decimal separator
                // follows system settings.
                bool rc = double.TryParse(oNumber, out dValue);
                if (rc == false)
                    dValue = oDefault;
            }
            catch { }
            return dValue;
        }

        public static bool GET_FILE_PATH_INFO(string ofile, ref string[] oInfo)
        {
            bool rc = false;

            string fileName = Path.GetFileNameWithoutExtension(ofile);

            // Only the last '_' part is tested, so "A_B_12345678.csv" gives a base name of
            // "A_B.csv". Cutting 9 characters removes the 8 digits and their underscore, and last
            // > 0 requires at least one underscore.
            string[] words = fileName.Split('_');
            int last = words.Length - 1;

            // The last '_' part must be exactly 8 characters. For example, "Snap_12345678.csv"
            // gives "Snap.csv", "12345678" and the full path. oInfo needs at least 3 slots.
            if (last > 0 && words[last].Length == 8)
            {
                // Full File Name
                oInfo[0] = fileName.Substring(0, fileName.Length - 9) + Path.GetExtension(ofile);

                // Day
                oInfo[1] = words[last];

                // Origin File
                oInfo[2] = ofile;

                rc = true;
            }

            return rc;
        }
    }
}
