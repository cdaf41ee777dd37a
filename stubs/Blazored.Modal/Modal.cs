// Stand-in for Blazored.Modal: only the members the app calls.
using Microsoft.AspNetCore.Components;

namespace Blazored.Modal
{
    /// <summary>The parameters of the shown component, applied by name.</summary>
    public class ModalParameters : Dictionary<string, object>;

    /// <summary>
    /// Blazored.Modal's ModalPosition has more values than this single Middle.
    /// </summary>
    public enum ModalPosition { Middle }

    public class ModalOptions
    {
        public bool? HideCloseButton { get; set; }

        public ModalPosition? Position { get; set; }
    }

    public interface IModalReference
    {
        Task<Services.ModalResult> Result { get; }
    }

    public class ModalReference(Type componentType, ModalParameters parameters, ModalOptions options) : IModalReference
    {
        private readonly TaskCompletionSource<Services.ModalResult> _result = new();

        public Type ComponentType => componentType;

        public ModalParameters Parameters => parameters;

        public ModalOptions Options => options;

        public Task<Services.ModalResult> Result => _result.Task;

        internal void Close(Services.ModalResult result) => _result.TrySetResult(result);
    }
}

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        IModalReference Show<TComponent>(ModalParameters parameters, ModalOptions options) where TComponent : IComponent;
    }

    public class ModalResult
    {
        public object? Data { get; private init; }

        public bool Cancelled { get; private init; }

        public bool Confirmed => !Cancelled;

        public static ModalResult Ok<T>(T result) => new() { Data = result };

        public static ModalResult Cancel(object? payload = null) => new() { Cancelled = true, Data = payload };
    }
}
