namespace Obdalio.Business.THModule.Commands
{
    /// <summary>Probe commands; the name is sent as written.</summary>
    public enum CommandType
    {
        /// <summary>Read the live data line.</summary>
        RDD,
        /// <summary>Read registers: "ERD 0;addr;count;".</summary>
        ERD,
        /// <summary>Write registers: "EWR 0;addr;data;", one ';' field per register.</summary>
        EWR,
        /// <summary>Humidity calibration: "HCA 0;adjust type;operation;reference;".</summary>
        HCA,
    }
}
