/*
 * Holds one unnamed default instance and up to eight named ones: Register adds or replaces by
 * name, Resolve looks a name up, and Unregister moves the last named entry into the removed slot.
 */
using System;
using UnityEngine;

public class SingletonesHolder<T> where T : UnityEngine.Object
{
    private const int size = 8;
    public struct Pair
    {
        public T instance;
        public String name;
    }

    Pair defInst;
    Pair[] insts = new Pair[8];
    int count = 1;

    public SingletonesHolder()
    {
        count = 0;
        defInst.name = null;
        defInst.instance = null;
    }

    public void Register(T inst, String name = null)
    {
        // A null or empty name always targets the default slot, replacing whatever was there.
        if (name == null || name.Length == 0)
        {
            defInst.instance = inst;
            return;
        }

        int i = 0;
        for (; i < count; i++)
        {
            if (insts[i].name == name)
            {
                insts[i].instance = inst;
                return;
            }
        }

        // Here i equals count, so a ninth distinct name is logged as an error and not stored.
        if (i == size)
        {
            Debug.LogError("Instancies overflow!");
            return;
        }

        count++;

        insts[i].name = name;
        insts[i].instance = inst;
    }

    public void Unregister(T inst)
    {
        if (defInst.instance == inst)
        {
            defInst.instance = null;
            return;
        }

        for (int i = 0; i < count; i++)
        {
            if (insts[i].instance == inst)
            {
                // Swap removal: with count 3, removing index 0 copies entry 2 into slot 0, clears
                // slot 2 and leaves count 2.
                insts[i] = insts[count - 1];
                insts[count - 1].instance = null;
                insts[count - 1].name = null;
                count--;
                break;
            }
        }
    }

    public T Resolve(String name = null)
    {
        if (name == null || name.Length == 0)
        {
            return defInst.instance;
        }

        for (int i = 0; i < count; i++)
        {
            if (insts[i].name == name)
            {
                return insts[i].instance;
            }
        }

        return null;
    }
}
