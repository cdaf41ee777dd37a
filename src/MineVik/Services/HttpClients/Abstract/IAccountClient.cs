namespace MineVik.Services.HttpClients.Abstract;

/// <summary>
/// The account API; RedirectPlayAppX injects it and calls none of its members.
/// </summary>
public interface IAccountClient
{
}
