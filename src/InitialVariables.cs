/*
 * Static fields for the field grid size and speed settings, reachable anywhere without creating an
 * instance.
 */
using UnityEngine;

public class InitialVariables
{
    public static int _fieldColumns;
    public static int _fieldRows;
    public static float _speedInitial;
    public static int _speedIncreaseStart;
    public static int _speedIncreseSteps;
    public static float _speedMax;
    public static float _speedAdditionValue;
}
