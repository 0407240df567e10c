/*
 * Defines the enumerations used across the Analysis namespace for calculation mode, design method,
 * drawing units, layers, properties, soil, fill and reinforcement kinds, and unit cap options.
 * None sets explicit values, so every member is numbered from 0 in declaration order, and
 * reordering or inserting members changes the integer each name maps to.
 */
namespace Analysis
{
    public enum LevelingPdTypes
    {
        lpGravel,
        lpConcrete
    }

    public enum TASFillTypes
    {
        Class1,
        Class2,
        Uncontrolled,
        InSitu
    }

    public enum TASLFTypes
    {
        lfStr,
        lfService
    }

    public enum TASSCTypes
    {
        A,
        B,
        C
    }

    public enum TASSLTypes
    {
        yr30,
        yr100
    }

    public enum TCalcMode
    {
        /// <summary>
        /// cmNone is 0, so a default-initialised TCalcMode is cmNone.
        /// </summary>
        cmNone,
        cmNewCalc,
        cmReCalc
    }

    public enum TDesignMethod
    {
        NCMA_09_3rd_Ed,
        AASHTO_LRFD,
        AASHTO_2002,
        AASHTO_LRFD_2012,
        CAN_CSA_S6,
        AS_4678,
        K_Stiffness,
        /// <summary>
        /// None is last (value 7), so default(TDesignMethod) is NCMA_09_3rd_Ed, not None.
        /// </summary>
        None
    }

    public enum TDrawingUnitsSI
    {
        Millimeter,
        Meter
    }

    public enum TDrawingUnitsUS
    {
        Inches,
        Feet
    }

    public enum TLFTypes
    {
        lfStrMax,
        lfStrMin,
        lfEQMax,
        lfEQMin,
        lfService
    }

    public enum TLayerTypes
    {
        lyFndn,
        lyLevelingPad,
        lyBlock,
        Reinforced,
        lyRetained
    }

    public enum TLayers
    {
        Fndn,
        LevelingPad,
        Wall,
        ReinforcedFill,
        RetainedFill,
        RockFill
    }

    public enum TProperties
    {
        height,
        width,
        depth,
        weight,
        batter,
        voids,
        batterSetback,
        faceArea
    }

    public enum TRFTypes
    {
        rfStatic,
        rfSeismic,
        rfService
    }

    public enum TReinTypes
    {
        rfprimary,
        rfsecondary,
        rfthird,
        rfinterm,
        rfnone
    }

    public enum TSoilTypes
    {
        stClay,
        stSilty,
        stSand,
        stStone
    }

    public enum TUnitCapSize
    {
        /// <summary>
        /// TUnitCapSize and TUnitCapType both define ucsHalf and ucsNone, but they are distinct
        /// types with different values: ucsNone is 0 here and 3 in TUnitCapType.
        /// </summary>
        ucsNone,
        ucsHalf,
        ucsFull
    }

    public enum TUnitCapType
    {
        ucsDouble,
        ucsStepped,
        ucsHalf,
        ucsNone
    }

    public enum tDesignCalc
    {
        BasicMethod,
        Coh_Seismic
    }
}
