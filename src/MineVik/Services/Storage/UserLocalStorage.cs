/*
 * Keeps the injected Blazored local storage service in a private field.
 */
using Blazored.LocalStorage;

namespace MineVik.Services.Storage;

public class UserLocalStorage(ILocalStorageService localStorage) : IUserLocalStorage
{
    private readonly ILocalStorageService _localStorage = localStorage;
}
