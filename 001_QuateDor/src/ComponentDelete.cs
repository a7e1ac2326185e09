/*
 * Runs the delete button for a selected ceiling component. The "DELETE_COMPONENT" event shows or
 * hides the button. A click asks for confirmation. On confirm, the selection's delete command is
 * executed, the selection is cleared, and the command goes on the undo stack.
 */
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.UI;

public class ComponentDelete:MonoBehaviour
{
    private void Awake()
    {
        UIEvent.Get<Click>(gameObject).action += Delete;
        
        EventDispatcher.AddListener<bool>("DELETE_COMPONENT", ShowUI);
        // The button starts hidden until a "DELETE_COMPONENT" event with true arrives.
        gameObject.SetActive(false);

    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<bool>("DELETE_COMPONENT", ShowUI);
    }

    private void Delete(GameObject go)
    {
        MessageBoxUI.Instance.Display(string.Empty, "确定删除该吊顶?", () =>
        {
            BoundComponentController controller = SelectHelper.currentSelection as BoundComponentController;
            // If the selection is not a BoundComponentController, confirming does nothing and the
            // button stays visible.
            if (controller != null)
            {
                var cmd = Singleton<HouseComponentCommandRoute>.Instance.GetDeleteCommand(controller.BoundComponent);
                cmd.Execute();

                SelectHelper.ForceDeSelect();
                //把删除命令存到栈里
                Singleton<HouseDriver>.Instance.SuspendedUndoRedo.AddCommand(cmd);
                Camera2DCtrl.unControllable = false;

                // Hidden only after a successful delete, since there is no longer anything to
                // delete.
                gameObject.SetActive(false);
            }
        }, null, true);

    }

    private void ShowUI(bool type)
    {
        gameObject.SetActive(type);
    }
}
