// result is null when the request failed.
public delegate void rmCommReqDelegate(string result);
public delegate void rmUiButtonOnClickDelegate(rmUiButton button);
public delegate void rmUiClickablePanelOnClickDelegate(rmUiClickablePanel panel);
