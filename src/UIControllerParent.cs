using System.Linq;

/// <summary>
/// A screen holding child screens of which one is shown at a time: switching shows the matching
/// child and hides all the others.
/// </summary>
public class UIControllerParent : UIController
{
    public UIController[] UIControllers = new UIController[0];

    public virtual void SetActiveController(GameUIManager.ControllerNames name)
    {
        foreach (var item in UIControllers)
            item.SetActive(name);
    }

    public virtual void SetActiveController(UIController controller)
    {
        foreach (var item in UIControllers)
            item.SetActive(item == controller);
    }

    /// <summary>
    /// Shows the child of type T and returns it, so a switch can go on inside it.
    /// </summary>
    public virtual T SetActiveController<T>() where T : UIController
    {
        var controller = GetController<T>();
        SetActiveController(controller);
        return controller;
    }

    public T GetController<T>() where T : UIController
    {
        return UIControllers.OfType<T>().FirstOrDefault();
    }

    public T GetController<T>(GameUIManager.ControllerNames name) where T : UIController
    {
        return UIControllers.OfType<T>().FirstOrDefault(x => x.Name == name);
    }

    /// <summary>
    /// Searches the children first, then the children's own children, depth first.
    /// </summary>
    public T GetControllerRecursive<T>() where T : UIController
    {
        var controller = GetController<T>();
        if (controller) return controller;
        foreach (var parent in UIControllers.OfType<UIControllerParent>())
        {
            controller = parent.GetControllerRecursive<T>();
            if (controller) return controller;
        }
        return null;
    }

    public override void Initialize()
    {
        foreach (var item in UIControllers)
            item.Initialize();
    }
}
