/*
 * An empty serializable class with no members of its own.
 */
using System;

[Serializable]
public class TableItem
{
}
