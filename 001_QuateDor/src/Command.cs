/*
 * Abstract undoable command holding the HouseComponent it acts on; subclasses implement Execute
 * and Undo.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public abstract class Command : ICommand
{
    public HouseComponent component;

    public abstract void Execute();
    public abstract void Undo();

    public Command(HouseComponent component)
    {
        this.component = component;
    }
}
