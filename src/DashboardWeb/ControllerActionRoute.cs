/// <summary>
/// Immutable bundle of a controller, action, area and id, each with its own generic type, all set
/// only by the constructor.
/// </summary>
internal class ControllerActionRoute<TController, TAction, TArea, TId> {
    public ControllerActionRoute(TController controller, TAction action, TArea area, TId id) {
        Controller = controller;
        Action = action;
        Area = area;
        Id = id;
    }

    public TController Controller { get; }
    public TAction Action { get; }
    public TArea Area { get; }
    public TId Id { get; }
}
