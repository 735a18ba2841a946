/*
 * Links field input to commands: each cell event from LDField runs the selected command on that
 * cell. The event is ignored when no command is selected or a lock is held.
 */
using UnityEngine;

public class LDCommandsExecuter : MonoBehaviour, ILockable
{
    [SerializeField] private LDField field;

    [SerializeField] private LDCommandSelector commandSelector;

    private void Awake()
    {
        field.CellWasInitiatedEvent += HandleCellWasInitiated;
    }

    private void HandleCellWasInitiated(LDCell cell)
    {
        var command = commandSelector.CurrentCommand;

        if (command == null)
        {
            return;
        }

        if (lockable.IsLocked())
        {
            return;
        }

        command.Execute(cell);
    }

    /// <summary>
    /// Backs the ILockable members below; while IsLocked reports true, cell events are dropped.
    /// </summary>
    private Lockable lockable = new Lockable();

    public void AddLock(object lockObj)
    {
        lockable.AddLock(lockObj);
    }

    public void RemoveLock(object lockObj)
    {
        lockable.RemoveLock(lockObj);
    }

    public bool IsLocked()
    {
        return lockable.IsLocked();
    }
}
