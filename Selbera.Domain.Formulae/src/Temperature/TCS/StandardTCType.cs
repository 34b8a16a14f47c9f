namespace Selbera.Domain.Formulae.Temperature.TCS
{
    /// <summary>
    ///   StandardTCType, 标准热电偶原型
    ///   A_B_C,["A","B","C"]
    ///   Zn_Al_Cu,["Zn", "Al","Cu"]
    ///   Zn_Sb_Cu,["Zn","Sb","Cu"]
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// The member order sets the values 0 to 3, so do not reorder them.
        /// </summary>
        A_B_C,
        Zn_Al_Cu,
        Zn_Sb_Cu,
        Polynomial,
    }
}
