/*
 * LevelsProvider subclass that adds nothing and keeps all inherited behaviour.
 */
using Assets.Scripts.System;

public class EmptyLevelsProvider : LevelsProvider {}
