/*
 * Generator kinds; Default is 0 and carries the Description "Simple".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Assets.Scripts.Gameplay;

public enum GeneratorType
{
    [Description("Simple")]
    Default,
    Queue,
    Random
}
