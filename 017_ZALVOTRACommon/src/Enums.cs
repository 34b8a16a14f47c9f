namespace ZALVOTRA.Common
{
}
