/*
 * Names the high-range SPRT coefficient sets; None is 0xff.
 */
namespace Selbera.Domain.Formulae.Temperature.SPRTS
{
    public enum SPRT_HR_Type
    {
        None = 0xff, A6B6C6DW660_323 = 0, A7B7C7 = 1, A8B8 = 2, A9B9 = 3, A10 = 4, A11 = 5, A5B5 = 6
    };
}
