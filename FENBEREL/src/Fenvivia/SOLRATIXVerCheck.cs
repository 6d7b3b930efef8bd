/*
 * Checks installed component versions against a server reply. ComponentInfos.setComponetInfo
 * splits the reply on '|' and turns each piece into a ComponentInfo. Each ComponentInfo parses a
 * name, a server version, an update mode and an optional link, reads the local file version of
 * that component, and compares the two. Each entry's isNeedUpdata code then decides whether the
 * check passes, whether a dialog should be shown, and what goes into CallArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;

namespace Fenvivia
{
    public class ComponentInfos : IEnumerable<ComponentInfo>
    {
        bool isShowDialog;
        private List<ComponentInfo> ComponentInfos_ = new List<ComponentInfo>();
        private bool verCheckIsPass = true;
        private string callArgs_ = "";
        public bool VerCheckIsPass { get { return verCheckIsPass; } }
        public bool IsShowDialog { get { return isShowDialog; } }
        public string CallArgs { get { return callArgs_; } }

        /// <summary>
        /// An empty reply still yields one empty piece, which is added to the list but has no name,
        /// so CallArgs ends up holding only the '@' suffix.
        /// </summary>
        public void setComponetInfo(string httpRespose)
        {
            string[] serverRespInfos = httpRespose.Split('|');       
            for (int i = 0; i < serverRespInfos.Length; i++)
            {
                ComponentInfo info = new ComponentInfo();
                info.setNameAndVer(serverRespInfos[i]);

                // Codes 1 and 2 fail the check. Code 3 only asks for the dialog, so a forced-mode
                // update on its own leaves VerCheckIsPass true.
                if (info.isNeedUpdata == 1
                    || info.isNeedUpdata == 2)
                    verCheckIsPass = false;
                if (info.isNeedUpdata != 0)
                    isShowDialog = true;

                ComponentInfos_.Add(info);

                // Entries with no name set, such as one that failed to parse, stay out of
                // CallArgs. Within an entry, name, local version, server version, code and link
                // are joined with commas, and entries are separated by '|'.
                if (!string.IsNullOrEmpty(info.strComponentName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(info.strComponentName + ",");
                    sb.Append(info.LocalVer + ",");
                    sb.Append(info.ServerVer + ",");
                    sb.Append(info.isNeedUpdata + ",");
                    sb.Append(info.downloadLink);

                    if (string.IsNullOrEmpty(callArgs_))
                    {
                        callArgs_ += sb.ToString();//組成|分割的通訊檢查元件字串
                    }
                    else
                    {
                        callArgs_ += ("|" + sb.ToString());
                    }
                }            
            }
            callArgs_ += "@http://multicharts.futures-broker.example/download_001.html";
        }

        IEnumerator<ComponentInfo> IEnumerable<ComponentInfo>.GetEnumerator()
        {
            return ComponentInfos_.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ComponentInfos_.GetEnumerator();
        }
    }

    public class ComponentInfo
    {
        /// <summary>
        /// Read once for each new ComponentInfo. Component file names are appended to it directly,
        /// so the stored root must end with a separator.
        /// </summary>
        private string MCPath = Microsoft.Win32.Registry.//寫在ComponentInfo是因為這樣每次新增Comp，就不用去改激發new ComponetInfos_的地方了。(Broker不是卡在激發new ComponetInfos_這裡嗎)
                  GetValue(@"HKEY_CURRENT_USER\SOFTWARE\TS Support\Obbera MultiCharts", "RootDirectory", null).ToString();
       public string strComponentName = "";
        enuComponentName componetName;
        private string _localVer, _serverVer;
       private int _compareResult;
        public string downloadLink = "";
        public string LocalVer
        {
            get { return _localVer; }
        }
        public string ServerVer
        {
            get { return _serverVer; }
        }
        int Updatastate_;
        public int isNeedUpdata
        {
            get
            {
                int returnType_ = 0;
                //全部(Updatastate)強制更新的情況
                if (Updatastate_ == 0)
                {
                    //本地舊vs Server新
                    if (_compareResult == -1)
                        returnType_ = 3;
                }
                //選擇更新的情況
                else if (Updatastate_ == 1)
                {
                    //本地舊vs Server新
                    if (_compareResult == -1)
                        returnType_ = 1;
                }
                else
                {
                    //本地新vs Server舊
                    if (_compareResult == 1)
                        returnType_ = 2;
                }

                return returnType_;
            }
        }
        public void setNameAndVer(string sVer)
        {
            try
            {
                string[] TempRespInfo = sVer.Split(',');
                if (TempRespInfo.Length >= 2)//原本版本的回傳形式
                {
                    _serverVer = TempRespInfo[1].Trim();
                    if (TempRespInfo.Length >= 3)
                        int.TryParse(TempRespInfo[2].Trim(), out Updatastate_);
                }
                else //新版回傳形式
                {
                    _serverVer = "0.0.0.0";
                    Updatastate_ = 0;   
                }
                if (!string.IsNullOrEmpty(TempRespInfo[0]))
                {
                    // An unknown name makes Enum.Parse throw. The catch below swallows it and
                    // _compareResult stays 0, so the entry reports code 0 and does not block.
                    componetName = (enuComponentName)System.Enum.Parse(typeof(enuComponentName), TempRespInfo[0].Trim());
                    string downloadLink_ = string.Empty;
                    if (TempRespInfo.Length >= 4)
                    {
                        downloadLink_ = TempRespInfo[3];
                    }
                
                    switch (componetName)
                    {
                        case enuComponentName.MC:
                            strComponentName = "主程式";
                            _localVer = FileVersionInfo.GetVersionInfo(MCPath + "Obbera MultiCharts.exe").ProductVersion;
                            downloadLink = string.IsNullOrEmpty(downloadLink_) ? "http://easywin.futures-broker.example/download/元大MultiCharts7完整安裝包.exe" : downloadLink_;
                            break;
                        case enuComponentName.DF:
                            strComponentName = "行情元件";
                            _localVer = FileVersionInfo.GetVersionInfo(MCPath + @"Datafeeds\Fenvivia\kwObbera.dll").ProductVersion;
                            downloadLink = string.IsNullOrEmpty(downloadLink_) ? "http://easywin.futures-broker.example/download/元大MultiCharts7數據源.exe" : downloadLink_;
                            break;
                        case enuComponentName.BK:
                            strComponentName = "下單元件";
                            _localVer = FileVersionInfo.GetVersionInfo(MCPath + "SYTEDOR.dll").ProductVersion;
                            downloadLink = string.IsNullOrEmpty(downloadLink_) ? "http://easywin.futures-broker.example/download/元大MultiCharts7下單元件.exe" : downloadLink_;
                            break;


                    }
                    // The comparison runs only after the local version has been read, so an
                    // earlier exception, including a missing file, leaves the result at 0.
                    _compareResult = CompareVer();
                }
            }
            catch (Exception)//文檔中敘述:驗證失敗則放行下單
            {
            }
        }
        
        private int CompareVer()
        {
            string[] ServerVertemp = ServerVer.Split('.');
            string[] localVertemp = LocalVer.Split('.');

            int compResult = 0;
            for (int i = 0; i < ServerVertemp.Length; i++)
            {
                if (i < localVertemp.Length)
                {
                    compResult = int.Parse(localVertemp[i].Trim()).CompareTo(int.Parse(ServerVertemp[i].Trim()));
                    if (compResult != 0)
                        break;
                }
                else
                {
                    break;
                }
            }
            return compResult;
        }
    }

    /// <summary>
    /// The fields follow the Win32 SYSTEMTIME order so the Kernel32 calls can fill them in. The
    /// third field receives the day of week.
    /// </summary>
    public struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMin;
        public ushort wSec;
        public ushort wMiSec;
    }

    /// <summary>
    /// Enum.Parse looks these up, case-sensitively, from the trimmed first field of a reply piece.
    /// </summary>
    public enum enuComponentName
    {
        MC,
        BK,
        DF
    }
}
