/*
 * Declares delegate signatures in the Analysis namespace, each taking a single argument;
 * dSetProgessBar and dSetUpCalc return bool while the rest return void, so only those two let an
 * invoked handler hand a result back to the caller.
 */
namespace Analysis
{
    public delegate void dChangeSectionName(string text);
    public delegate void dCloseSplashScreen(bool closeSplashScreen);
    public delegate void dDefineSections(string programName);
    public delegate void dGetDesignMethod(cSection section);
    public delegate void dRemoveSections(int idx);
    public delegate void dSetDesignLabel(TDesignMethod method);
    public delegate void dSetDesignMethodColors(TDesignMethod method);
    public delegate bool dSetProgessBar(int value);
    public delegate void dSetTabControl(int idx);
    public delegate bool dSetUpCalc(TCalcMode calcMode);
    public delegate void dTurn_pnlBlocksOff(bool pnlBlocks_On);
    public delegate void dTurn_pnlGeogridsOff(bool pnlGeogrids_On);
    public delegate void dTurn_pnlInputOff(bool pnlInput_On);
    public delegate void dTurn_splInputsOff(bool splInput_On);
    public delegate void dtslDesignMethod(string text);
}
