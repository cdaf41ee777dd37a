// Functions that the app's components call through IJSRuntime, in their plainest working form.
