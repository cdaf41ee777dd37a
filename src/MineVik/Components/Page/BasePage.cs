using Microsoft.AspNetCore.Components;

namespace MineVik.Components.Page;

/// <summary>
/// The base of the pages that anyone may open.
/// </summary>
public abstract class BasePage : ComponentBase
{
}
