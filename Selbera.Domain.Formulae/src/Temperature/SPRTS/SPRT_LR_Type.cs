/*
 * Names the low-range SPRT coefficient sets; None is 0xff.
 */
namespace Selbera.Domain.Formulae.Temperature.SPRTS
{
    public enum SPRT_LR_Type { None = 0xff, A4B4 = 0, A5B5 = 1 };
}
