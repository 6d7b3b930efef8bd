/*
 * Exposes a native global-variable store through P/Invoke in two addressing modes, numbered slots
 * and named variables, each for bool, int, float, double and string. The Gv wrapper methods
 * forward to the extern functions. They add range checks and exception handling for boolean reads,
 * and convert returned ANSI string pointers to managed strings. Getters pass -9999 or the text
 * "GvErrorMessage" as the error value, and GetStrategyPosition treats getting either back as a
 * failed read. SetStrategyPosition and GetStrategyPosition store and read one strategy's state as
 * five named variables sharing a module prefix.
 */
using System;
using System.Runtime.InteropServices;

namespace FENBEREL
{
    public class UseGvData
    {
        // index 超過10000的話，因為用ES效率問題，我們自己實作。
        // name  超過3000的話，因為用ES效率問題，我們自己實作
        //以下程式碼已經處理 GV save size 與 效能問題。

        public const int INDEX_MAX_COUNT = 10000;
        /// <summary>
        /// Upper bound for the by-name boolean scan and for numbered boolean reads. A name stored
        /// at number 3000 or above is never found by GvGetBoolByName(string).
        /// </summary>
        public const int NAME_MAX_COUNT = 3000;

        /// <summary>
        /// Equals INDEX_MAX_COUNT - 1, the highest slot GvGetBool will read.
        /// </summary>
        public const int POSITION_INDEX = 9999;

        #region 00 static extern function 原始功能
        /// <summary>
        /// All imports use the default ANSI string marshaling and marshal bool as a 4-byte Win32
        /// BOOL. Functions returning IntPtr hand back a pointer to a native string, which the
        /// wrappers read with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetBoolean")]
        public static extern int GV_SetBoolean(int iLocation, bool bVal);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetInteger")]
        public static extern int GV_SetInteger(int iLocation, int iVal);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetFloat")]
        public static extern int GV_SetFloat(int iLocation, float fVal);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetDouble")]
        public static extern int GV_SetDouble(int iLocation, double dValue);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetString")]
        public static extern int GV_SetString(int iLocation, string sVal);

        /// <summary>
        /// pEL is an IEasyLanguageObject passed by reference, and every wrapper here passes a null
        /// reference for it.
        /// </summary>
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetBoolean")]
        public static extern bool GV_GetBoolean(ref IEasyLanguageObject pEL, int iLocation);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetInteger")]
        public static extern int GV_GetInteger(int iLocation);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetFloat")]
        public static extern float GV_GetFloat(int iLocation);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetDouble")]
        public static extern double GV_GetDouble(int iLocation);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetString")]
        public static extern IntPtr GV_GetString(int iLocation);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetNamedBool")]
        public static extern int GV_SetNamedBool(string sBoolVarName, bool bVal);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetNamedInt")]
        public static extern int GV_SetNamedInt(string sIntVarName, int iVal);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetNamedFloat")]
        public static extern int GV_SetNamedFloat(string sFloatVarName, float fVal);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetNamedDouble")]
        public static extern int GV_SetNamedDouble(string sDoubleVarName, double dVal);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_SetNamedString")]
        public static extern int GV_SetNamedString(string sStringVarName, string sVal);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_ResetAllNmdBools")]
        public static extern int GV_ResetAllNmdBools();
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_ResetAllNmdInts")]
        public static extern int GV_ResetAllNmdInts();
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_ResetAllNmdFlts")]
        public static extern int GV_ResetAllNmdFlts();
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_ResetAllNmdDbls")]
        public static extern int GV_ResetAllNmdDbls();
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_ResetAllNmdStrs")]
        public static extern int GV_ResetAllNmdStrs();

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedBool")]
        public static extern bool GV_GetNamedBool(ref IEasyLanguageObject pEL, string sBoolVarName);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedBoolByNum")]
        public static extern bool GV_GetNamedBoolByNum(ref IEasyLanguageObject pEL, int iBoolVarNum);

        /// <summary>
        /// The second argument of each named numeric getter is passed as the error code, and the
        /// wrappers below always pass -9999.
        /// </summary>
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedInt")]
        public static extern int GV_GetNamedInt(string sIntVarName, int iErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedIntByNum")]
        public static extern int GV_GetNamedIntByNum(int iIntVarNum, int iErrorCode);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedFloat")]
        public static extern float GV_GetNamedFloat(string sFloatVarName, float fErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedFltByNum")]
        public static extern float GV_GetNamedFltByNum(int iFloatVarNum, float fErrorCode);

        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedDouble")]
        public static extern double GV_GetNamedDouble(string sDoubleVarName, double dErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedDblByNum")]
        public static extern double GV_GetNamedDblByNum(int iDblVarNum, double dErrorCode);


        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedString")]
        public static extern IntPtr GV_GetNamedString(string sStringVarName, string sErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetNamedStrByNum")]
        public static extern IntPtr GV_GetNamedStrByNum(int iStrVarNum, string sErrorCode);


        /// <summary>
        /// These return the name stored under a given number, so callers can enumerate names.
        /// GvGetBoolByName(string) uses the boolean one to search.
        /// </summary>
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetBoolNameByNum")]
        public static extern IntPtr GV_GetBoolNameByNum(int iBoolVarNum, string sErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetIntNameByNum")]
        public static extern IntPtr GV_GetIntNameByNum(int iIntVarNum, string sErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetFltNameByNum")]
        public static extern IntPtr GV_GetFltNameByNum(int iFloatVarNum, string sErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetDblNameByNum")]
        public static extern IntPtr GV_GetDblNameByNum(int iDblVarNum, string sErrorCode);
        [DllImport("GlobalVariable.dll", EntryPoint = "GV_GetStrNameByNum")]
        public static extern IntPtr GV_GetStrNameByNum(int iStrVarNum, string sErrorCode);

        #endregion

        #region 01 以整數開啟
        /// <summary>
        /// Set wrappers return the native result unchanged and apply no range check, unlike
        /// GvGetBool.
        /// </summary>
        public static int GvSetBool(int iIndex, bool bVal)
        {
            return GV_SetBoolean(iIndex, bVal);
        }

        public static int GvSetInt(int iIndex, int iVal)
        {
            return GV_SetInteger(iIndex, iVal);
        }

        public static int GvSetFloat(int iIndex, float fVal)
        {
            return GV_SetFloat(iIndex, fVal);
        }

        public static int GvSetDouble(int iIndex, double dVal)
        {
            return GV_SetDouble(iIndex, dVal);
        }

        public static int GvSetString(int iIndex, string sVal)
        {
            return GV_SetString(iIndex, sVal);
        }

        public static bool GvGetBool(int iIndex)
        {
            try
            {
                // Indices of 10000 or more return false without a native call; negative indices
                // are passed through.
                if (iIndex >= INDEX_MAX_COUNT)
                    return false;

                IEasyLanguageObject ELObj = null;
                return GV_GetBoolean(ref ELObj, iIndex);
            }
            catch
            {
                // Any exception from the native call, such as a missing library or entry point,
                // also gives false. A false result alone therefore does not tell an error from a
                // stored false.
                return false;
            }
        }

        /// <summary>
        /// Unlike GvGetBool, the other numbered getters have no range check or exception handling,
        /// so native errors propagate to the caller.
        /// </summary>
        public static int GvGetInt(int iIndex)
        {
            return GV_GetInteger(iIndex);
        }

        public static float GvGetFloat(int iIndex)
        {
            return GV_GetFloat(iIndex);
        }

        public static double GvGetDouble(int iIndex)
        {
            return GV_GetDouble(iIndex);
        }

        public static string GvGetString(int iIndex)
        {
            // Marshal.PtrToStringAnsi returns null for a null pointer, so this can return null.
            return Marshal.PtrToStringAnsi(GV_GetString(iIndex));
        }
        #endregion

        #region 02 以字串開啟
        public static int GvSetBoolByName(string strKey, bool bVal)
        {
            return GV_SetNamedBool(strKey, bVal);
        }

        public static int GvSetIntByName(string strKey, int iVal)
        {
            return GV_SetNamedInt(strKey, iVal);
        }

        public static int GvSetFloatByName(string strKey, float fVal)
        {
            return GV_SetNamedFloat(strKey, fVal);
        }

        public static int GvSetDoubleByName(string strKey, double dVal)
        {
            return GV_SetNamedDouble(strKey, dVal);
        }

        public static int GvSetStringByName(string strKey, string sVal)
        {
            return GV_SetNamedString(strKey, sVal);
        }

        public static int GvResetAllBoolByName()
        {
            return GV_ResetAllNmdBools();
        }

        public static int GvResetAllIntByName()
        {
            return GV_ResetAllNmdInts();
        }

        public static int GvResetAllFloatByName()
        {
            return GV_ResetAllNmdFlts();
        }

        public static int GvResetAllDoubleByName()
        {
            return GV_ResetAllNmdDbls();
        }

        public static int GvResetAllStringByName()
        {
            return GV_ResetAllNmdStrs();
        }

        /// <summary>
        /// Looks the name up by enumerating boolean names 0..2999 through GV_GetBoolNameByNum and
        /// comparing each one exactly, case included. The value is read only when a match is found,
        /// so one lookup can make up to 3000 native calls before returning false.
        /// </summary>
        public static bool GvGetBoolByName(string strKey)
        {
            try
            {
                string strKeyBuffer = "";
                bool bEXIST = false;

                for (int i = 0; i < NAME_MAX_COUNT; i++)
                {
                    strKeyBuffer = Marshal.PtrToStringAnsi(GV_GetBoolNameByNum(i, "GvErrorMessage"));
                    if (strKeyBuffer == strKey)
                    {
                        bEXIST = true;
                        break;
                    }
                }

                if (bEXIST == true)
                {
                    IEasyLanguageObject ELObj = null;
                    return GV_GetNamedBool(ref ELObj, strKey);
                }
                else
                {
                    // A name that is not found returns false, the same as a stored false or an
                    // exception.
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool GvGetBoolByName(int iIndex)
        {
            try
            {
                // Numbers of 3000 or more return false without a native call.
                if (iIndex >= NAME_MAX_COUNT)
                    return false;

                IEasyLanguageObject ELObj = null;
                return GV_GetNamedBoolByNum(ref ELObj, iIndex);
            }
            catch
            {
                return false;
            }
        }

        public static int GvGetIntByName(string strKey)
        {
            // A stored -9999 reads the same as the error code, and GetStrategyPosition treats both
            // as a failed read.
            return GV_GetNamedInt(strKey, -9999);
        }

        public static int GvGetIntByName(int iIndex)
        {
            return GV_GetNamedIntByNum(iIndex, -9999);
        }

        public static float GvGetFloatByName(string strKey)
        {
            return GV_GetNamedFloat(strKey, -9999);
        }

        public static float GvGetFloatByName(int iIndex)
        {
            return GV_GetNamedFltByNum(iIndex, -9999);
        }

        public static double GvGetDoubleByName(string strKey)
        {
            // The int -9999 converts exactly to double, so the == -9999 test in
            // GetStrategyPosition matches the error code passed here.
            return GV_GetNamedDouble(strKey, -9999);
        }

        public static double GvGetDoubleByName(int iIndex)
        {
            return GV_GetNamedDblByNum(iIndex, -9999);
        }

        public static string GvGetStringByName(string strKey)
        {
            // GetStrategyPosition compares against the error text "GvErrorMessage" to detect a
            // missing strategy name.
            return Marshal.PtrToStringAnsi(GV_GetNamedString(strKey, "GvErrorMessage"));
        }

        public static string GvGetStringByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetNamedStrByNum(iIndex, "GvErrorMessage"));
        }

        public static string GvGetBoolKeyByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetBoolNameByNum(iIndex, "GvErrorMessage"));
        }

        public static string GvGetIntKeyByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetIntNameByNum(iIndex, "GvErrorMessage"));
        }

        public static string GvGetFloatKeyByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetFltNameByNum(iIndex, "GvErrorMessage"));
        }

        public static string GvGetDoubleKeyByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetDblNameByNum(iIndex, "GvErrorMessage"));
        }

        public static string GvGetStringKeyByName(int iIndex)
        {
            return Marshal.PtrToStringAnsi(GV_GetStrNameByNum(iIndex, "GvErrorMessage"));
        }
        #endregion

        #region 03 function
        /// <summary>
        /// Writes the five variables as separate named calls, using strModule plus the suffixes
        /// _Strategy, _Price, _Entry, _Exit and _Position. Each setter's result code is discarded.
        /// </summary>
        public static void SetStrategyPosition(string strModule, string strStrategy, double dStrikePrice,
            int iEntryOffset, int iExitOffset, int iPosition)
        {
            UseGvData.GvSetStringByName(strModule + "_Strategy", strStrategy);
            UseGvData.GvSetDoubleByName(strModule + "_Price", dStrikePrice);
            UseGvData.GvSetIntByName(strModule + "_Entry", iEntryOffset);
            UseGvData.GvSetIntByName(strModule + "_Exit", iExitOffset);
            UseGvData.GvSetIntByName(strModule + "_Position", iPosition);

            return;
        }


        // GV 資料結構 
        // 索引(Key) : 值(Value) 
        //USD_MXF_Strategy : MTXTS_03,率先五分鐘反向突破反轉策略
        //USD_MXF_Price : 82
        //USD_MXF_Entry : 31
        //USD_MXF_Exit : 41
        //USD_MXF_Position : 1

        public static bool GetStrategyPosition(string strModule, ref string strStrategy, ref double dStrikePrice,
            ref int iEntryOffset, ref int iExitOffset, ref int iPosition)
        {
            // Return:
            // true  資料正常
            // false 資料異常，導致資料無法正常讀取
            string strDebug = string.Empty;

            // Reads the same five variables SetStrategyPosition writes, and reads each one even if
            // an earlier read failed.
            try
            {
                // ToString on a string returns the same instance. A null result throws here and is
                // handled by the catch below, which returns false.
                strStrategy = UseGvData.GvGetStringByName(strModule + "_Strategy").ToString();
                dStrikePrice = UseGvData.GvGetDoubleByName(strModule + "_Price");
                iEntryOffset = UseGvData.GvGetIntByName(strModule + "_Entry");
                iExitOffset = UseGvData.GvGetIntByName(strModule + "_Exit");
                iPosition = UseGvData.GvGetIntByName(strModule + "_Position");

                // Any single sentinel fails the whole read. On this path the numeric outputs keep
                // what was read, including any -9999.
                if (strStrategy == "GvErrorMessage" || dStrikePrice == -9999 || iEntryOffset == -9999 || iExitOffset == -9999 || iPosition == -9999)
                {
                    strDebug = string.Format("GV資料 strStrategy【{0}】, dStrikePrice【{1}】, iEntryOffset【{2}】, iExitOffset【{3}】, iPosition【{4}】",
                      strStrategy, dStrikePrice, iEntryOffset, iExitOffset, iPosition);
                    
                    // 回傳 EOR
                    strStrategy = strDebug;
                    
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // On an exception strStrategy carries the message and stack trace instead of a
                // strategy name, and every number is zeroed, unlike on the sentinel path.
                strStrategy = string.Format("GV 查詢 Exception{0},CallStack{1}", e.Message, e.StackTrace);

                dStrikePrice = 0;
                iEntryOffset = 0;
                iExitOffset = 0;
                iPosition = 0;

                return false;
            }
        }

        #endregion
    }
}
