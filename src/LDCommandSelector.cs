/*
 * Singleton that holds the editor's selected command, which LDCommandsExecuter runs on each cell
 * event.
 */
using System;
using UnityEngine;

public class LDCommandSelector : SingleScript<LDCommandSelector>
{
    private void Awake()
    {
        InitInstance(false);
    }

    public LDCommand CurrentCommand { get; private set; }

    public void SelectCommand(LDCommandType commandType, object param = null)
    {
        // Choosing the active type again deselects it, even if param differs. Any other type
        // replaces it with a new command from the factory.
        if (CurrentCommand != null && CurrentCommand.Type == commandType)
        {
            Log("Disable command : " + commandType);
            CurrentCommand = null;
        }
        else
        {
            Log("Enable command : " + commandType);
            CurrentCommand = LDCommandsFactory.CreateCommand(commandType, param);
        }
    }

    private void Log(string message)
    {
    }
}
