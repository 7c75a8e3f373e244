/*
 * Point allotment being edited: a pool of free points and four stat amounts taken from it, all
 * stored in one five-slot array. ValueChange moves one point at a time between the pool and a
 * stat, so Point plus Total stays constant. Mercenary.UsePoint then applies the result.
 */
using UnityEngine;

public struct UsePoint {
    /// <summary>
    /// A new array on every read: copies of a struct share their array, so one shared Zero would
    /// change with every copy that is changed.
    /// </summary>
    public static UsePoint Zero { get { return new UsePoint(0); } }
    private int[] m_Value;

    public enum UseType {
        Addition,
        Subtraction,
    }

    public UsePoint(int point) {
        // Slot 0 is Point and slots 1 to 4 are Str, Int, Dex and Luk. default(UsePoint) has no
        // array, so its properties throw.
        m_Value = new int[5];
        Point = point;
        Str = 0;
        Int = 0;
        Dex = 0;
        Luk = 0;
    }

    public int Point {
        get { return m_Value[0]; }
        private set { m_Value[0] = value; }
    }

    public int Str {
        get { return m_Value[1]; }
        private set { m_Value[1] = value; }
    }

    public int Int {
        get { return m_Value[2]; }
        private set { m_Value[2] = value; }
    }

    public int Dex {
        get { return m_Value[3]; }
        private set { m_Value[3] = value; }
    }

    public int Luk {
        get { return m_Value[4]; }
        private set { m_Value[4] = value; }
    }

    public void Reset(int point) {
        for (int i = 0, n = m_Value.Length; i < n; i++) {
            m_Value[i] = 0;
        }
        Point = point;
    }

    public int Total() {
        return Str + Int + Dex + Luk;
    }

    public void AddAndSub(DefaultValueType valueType, UseType type, int number) {
        // Point 3 with five additions to Str leaves Str 3 and Point 0; the last two steps change
        // nothing.
        for (int i = 0; i < number; i++) {
            AddAndSub(valueType, type);
        }
    }

    public void AddAndSub(DefaultValueType valueType, UseType type) {
        if (valueType == DefaultValueType.Str) {
            Str = ValueChange(type, Str);
        } else if (valueType == DefaultValueType.Int) {
            Int = ValueChange(type, Int);
        } else if (valueType == DefaultValueType.Dex) {
            Dex = ValueChange(type, Dex);
        } else if (valueType == DefaultValueType.Luk) {
            Luk = ValueChange(type, Luk);
        } else {
            // Types other than the four stats are ignored.
            return;
        }
    }

    private int ValueChange(UseType type, int value) {
        if (type == UseType.Addition) {
            // Addition works only while free points remain, and subtraction only while the stat is
            // above 0, so neither side goes below zero.
            if (Point > 0) {
                Point--;
                value++;
            }
        } else if (type == UseType.Subtraction) {
            if (value > 0) {
                Point++;
                value--;
            }
        }
        return value;
    }

}
