namespace DALSARIO.MiTS.Common.Data.Rendering;

/// <summary>
/// How a drawing is rendered when it is shown or exported.
/// </summary>
public enum RenderMode
{
    Default,
    CurrentView,
    AsVectorGraphics
}

/// <summary>
/// What a drawing shows as the title of its sections: the layout tabs, nothing, or what the
/// containing view shows.
/// </summary>
public enum SectionTitle
{
    Inherit,
    None,
    LayoutTab
}
