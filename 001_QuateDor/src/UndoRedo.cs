/*
 * Keeps command history in two stacks. AddCommand pushes a performed command and clears redo
 * history, Undo moves a command from the undo stack to the redo stack calling its Undo, and Redo
 * moves it back calling Execute. Record fires after each push or pop; Reset clears both stacks
 * without firing it.
 */
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using UnityEngine;

public class UndoRedo
{
    public System.Action Record;

    private Stack<ICommand> undoStack = new Stack<ICommand>();
    private Stack<ICommand> redoStack = new Stack<ICommand>();

    public bool executing;

    public UndoRedo()
    {

    }

    public int UndoCount
    {
        get
        {
            return undoStack.Count;
        }
    }

    public int RedoCount
    {
        get
        {
            return redoStack.Count;
        }
    }

    public void AddCommand(ICommand command)
    {
        // While executing is true, incoming commands are dropped and the redo history is left
        // intact.
        if (executing)
            return;

        undoStack.Push(command);
        redoStack.Clear();

        if (Record != null)
        {
            Record();
        }

       
    }

    public void Undo()
    {
        // With nothing to undo, the only effect is resetting the draw point, and only in Draw mode
        // with walls present.
        if (undoStack.Count == 0)
        {
            if (HouseHelper.House.GetCurrentWalls().Count != 0  )
            {
                if(Global3D.enter2DMode == ViewMode.Draw)
                HouseDriver.Instance.HMgr.GetDrawPointController().ResetPosition();
            }
            return;
        }
        // When the last command is undone in copy mode with a confirmed point, the draw point is
        // also reset for copying and copy mode state cleared.
        if (undoStack.Count == 1)
        {
            if (CopyFigure.Instance.IsOpenCopyMode)
            {
                if (CopyFigure.Instance.surePonitPos)
                {
                    var command = undoStack.Pop();
                    command.Undo();
                    redoStack.Push(command);

                    if (Record != null)
                    {
                        Record();
                    }
                    HouseDriver.Instance.HMgr.GetDrawPointController().ResetPositionOnCopy();
                    CopyFigure.Instance.ResetCopyModeState();
                    return;
                }
            }
        }
            var command1 = undoStack.Pop();
        command1.Undo();

        redoStack.Push(command1);

        if (Record != null)
        {
            Record();
        }

    }

    public void Redo()
    {
        if (redoStack.Count == 0)
            return;

        var command = redoStack.Pop();

        command.Execute();

        undoStack.Push(command);

        if (Record != null)
        {
            Record();
        }
    }

    public void Reset()
    {
        undoStack.Clear();
        redoStack.Clear();
    }
}
