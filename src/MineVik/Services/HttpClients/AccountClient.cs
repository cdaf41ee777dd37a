/*
 * Binds IAccountClient to the shared HTTP base, with no members of its own.
 */
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class AccountClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IAccountClient;
