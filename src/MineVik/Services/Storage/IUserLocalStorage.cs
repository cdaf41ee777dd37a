namespace MineVik.Services.Storage;

/// <summary>
/// The user's browser local storage.
/// </summary>
public interface IUserLocalStorage
{
}
