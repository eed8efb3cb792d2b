/*
 * Two display modes for an enum value: ShowEnum and ShowDescription.
 */
namespace DALSARIO.Utilities.Controls
{
    public enum EnumDisplayOption { ShowEnum, ShowDescription }
}
