/// <summary>
/// Contracts for commands with Execute and Undo, controllers tied to a HouseComponent model and an
/// Id, managers, modes with per-frame hooks, views and debug drawing. Several of them share a
/// Release method.
/// </summary>
public interface ICommand
{
    void Execute();
    void Undo();
}

public interface IController
{
    string Id { get; set; }
    QuateDor.ZHouse.Models.HouseComponent Model { get; set; }
    void RefreshData();
    void Release();
}

public interface IManager
{
    void Initialize();
    void Release();
}

public interface IMode
{
    void OnStart();
    void OnUpdate();
    void OnLateUpdate();
    void OnRelease();
    void PreShow();
    void Show();
    void Hide();
}

public interface IView
{
    void Show();
    void Refresh();
    void Hide();
    void Clear();
    void Release();
}

public interface IVisualDebug
{
    void DebugDraw();
}
