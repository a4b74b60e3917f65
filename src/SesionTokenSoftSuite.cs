/*
 * Carries five session strings (test, subject, group, file name, equipment) through plain get/set
 * properties with no checks or defaults, so each one reads as null until it is assigned.
 */
using UnityEngine;

public class SesionTokenSoftSuite {
    string test, subject, group, fileName, equipment;

    public string Test
    {
        get
        {
            return test;
        }

        set
        {
            test = value;
        }
    }

    public string Subject
    {
        get
        {
            return subject;
        }

        set
        {
            subject = value;
        }
    }

    public string Group
    {
        get
        {
            return group;
        }

        set
        {
            group = value;
        }
    }

    public string FileName
    {
        get
        {
            return fileName;
        }

        set
        {
            fileName = value;
        }
    }

    public string Equipment
    {
        get
        {
            return equipment;
        }

        set
        {
            equipment = value;
        }
    }
}
