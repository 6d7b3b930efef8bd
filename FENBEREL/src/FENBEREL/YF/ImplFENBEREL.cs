/*
 * Registers a COM-visible broker plugin and its property dialog. ImplFENBEREL passes its registry
 * key, log folder, logo, caption and brokerage to the base class, then sets its broker and logon
 * IDs and its layout before handing itself to BrokerCreater. PropertyWindowCLSID returns the CLSID
 * that YFPropertyDlg carries as its Guid, which links the plugin to its dialog. IBelnoNo is a
 * dispatch interface for a login prompt.
 */
using System;
using System.Runtime.InteropServices;
using FENBEREL;
using SvcGuide;
using Microsoft.Win32;
using Obbera.MarketInfoCategory;
using System.Timers;
using FENBEREL.YF;
using Fenvivia;
using FENBEREL.Dialog;
using BelnoNo.YF;



namespace FENBEREL.YF
{
    [Guid("7F329961-B6D2-4d98-9A62-077ED3E67D5F")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("FENBEREL.YF.1")]

    public class ImplFENBEREL : BaseImplFENBEREL
    {
        public const string CommonRegKey = @"Software\TS Support\Obbera MultiCharts\TraderServer\Obbera";
        public const string AppCaption = "元大MultiCharts";
        public static string InstallLocation
        {
            get
            {
                try
                {
                    // When the value is missing, GetValue returns null and ToString throws, so the
                    // catch supplies a fixed default directory ending in a backslash.
                    return Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\TS Support\Obbera MultiCharts", "RootDirectory", null).ToString();
                }
                catch
                {
                    return @"C:\Obbera\Obbera MultiCharts\";
                }
            }
        }
        public int op = 0;

        public override string PropertyWindowCLSID
        {
            get { return "{021B17CD-E41C-4edc-AA4A-E5C73518485D}"; }
        }

        public ImplFENBEREL()
            : base(CommonRegKey, ImplFENBEREL.InstallLocation + @"Log", "YF", Resource.SOLRATIXLogo, AppCaption, true, EnBrokerage.YTA)
        {
            BrokerID = "YT";
            ArkLogonID_ = "ORDER_YT";
            SetLayout(LayoutType.YFLayout);
            Obbera.BrokerCreater.InitializeSOLRATIX(this);
        }



    }


    [Guid("021B17CD-E41C-4edc-AA4A-E5C73518485D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class YFPropertyDlg : MCPropertyDlg
    {
        public const string Guid = "021B17CD-E41C-4edc-AA4A-E5C73518485D";
        public const string CLSID = "{021B17CD-E41C-4edc-AA4A-E5C73518485D}";

        public YFPropertyDlg()
            : base(ImplFENBEREL.CommonRegKey, Resource.SOLRATIXLogo, ImplFENBEREL.AppCaption, LayoutType.YFLayout)

        {
            Almedor.PELRATOR.TW.MarketLoader.Initialize(null, Obbera.BrokerCreater.MarketSupport);
        }
    }
}

namespace BelnoNo.YF
{
    /// <summary>
    /// Dispatch IDs 1 and 2 fix how late-bound callers reach these members. ShowLoginDialog hands
    /// back the entered name and password through out parameters.
    /// </summary>
    [ComVisible(true),
    Guid("4C05A212-B513-4d2c-A6B0-45F6529379A1"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBelnoNo
    {
        [DispId(1)]
        bool ShowLoginDialog(
            [Out] out string MCusername,
            [Out] out string MCpassword);

        [DispId(2)]
        int getmonth();

    }
}
