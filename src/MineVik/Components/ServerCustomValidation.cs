using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MineVik.Api.Models;

namespace MineVik.Components;

/// <summary>
/// Shows the validation errors that the server returned beside their fields; an error keyed "" belongs to the whole form.
/// </summary>
public class ServerCustomValidation : ComponentBase
{
    private ValidationMessageStore _messageStore;

    [CascadingParameter]
    private EditContext CurrentEditContext { get; set; }

    protected override void OnInitialized()
    {
        _messageStore = new ValidationMessageStore(CurrentEditContext);
        CurrentEditContext.OnValidationRequested += (_, _) => _messageStore.Clear();
        CurrentEditContext.OnFieldChanged += (_, e) => _messageStore.Clear(e.FieldIdentifier);
    }

    public void DisplayErrors(ValidationProblemDetailsItem validationProblemDetailsItem)
    {
        foreach (var error in validationProblemDetailsItem.Errors)
        {
            _messageStore.Add(CurrentEditContext.Field(error.Key), error.Value);
        }
        CurrentEditContext.NotifyValidationStateChanged();
    }
}
