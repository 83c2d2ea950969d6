/*
 * Teaches LitJson's JsonMapper to write Unity Rect, Quaternion and Vector3 values as JSON objects
 * of their float fields, and to write and read three game enums as their member names. Register
 * adds these mappings globally and has to run before any mapping of those types. Only the enums
 * get importers, so the three Unity structs are written here but not read back.
 */
using LitJson;
using System;
using UnityEngine;

public static class JsonHelpers
{
    #region Public methods

    public static void Register()
    {
        JsonMapper.RegisterExporter<Rect>(ExportRect);
        JsonMapper.RegisterExporter<Quaternion>(ExportQuaternion);
        JsonMapper.RegisterExporter<Vector3>(ExportVector3);

        JsonMapper.RegisterExporter<E_Difficulty>(ExportEnum);
        JsonMapper.RegisterExporter<E_ProductType>(ExportEnum);

        JsonMapper.RegisterExporter<E_CameraAlign>(ExportEnum);

        JsonMapper.RegisterImporter<string, E_Difficulty>(ImportEnum<E_Difficulty>);
        JsonMapper.RegisterImporter<string, E_ProductType>(ImportEnum<E_ProductType>);
        JsonMapper.RegisterImporter<string, E_CameraAlign>(ImportEnum<E_CameraAlign>);
    }


    #endregion

    #region Private methods

    private static void ExportRect(Rect rect, JsonWriter writer)
    {
        writer.WriteObjectStart();

        writer.WritePropertyName("x");
        writer.Write(rect.x);

        writer.WritePropertyName("y");
        writer.Write(rect.y);

        writer.WritePropertyName("width");
        writer.Write(rect.width);

        writer.WritePropertyName("height");
        writer.Write(rect.height);

        writer.WriteObjectEnd();
    }


    private static void ExportQuaternion(Quaternion quaternion, JsonWriter writer)
    {
        writer.WriteObjectStart();

        // The raw components x, y, z and w are written, not Euler angles.
        writer.WritePropertyName("x");
        writer.Write(quaternion.x);

        writer.WritePropertyName("y");
        writer.Write(quaternion.y);

        writer.WritePropertyName("z");
        writer.Write(quaternion.z);

        writer.WritePropertyName("w");
        writer.Write(quaternion.w);

        writer.WriteObjectEnd();
    }


    private static void ExportVector3(Vector3 vector, JsonWriter writer)
    {
        writer.WriteObjectStart();

        writer.WritePropertyName("x");
        writer.Write(vector.x);

        writer.WritePropertyName("y");
        writer.Write(vector.y);

        writer.WritePropertyName("z");
        writer.Write(vector.z);

        writer.WriteObjectEnd();
    }


    private static void ExportEnum<T>(T someEnum, JsonWriter writer) where T : struct // enum serialization
    {
        Type type = typeof(T);

        // The struct constraint still lets non-enum structs through, so this runtime check is what
        // rejects them.
        if (!type.IsEnum)
        {
            throw (new Exception("Type given must be an Enum"));
        }

        // Enum.GetName returns null for a value with no named member, such as an arbitrary number
        // cast to the enum.
        writer.Write(Enum.GetName(type, someEnum));
    }


    /// <summary>
    /// Reads back a member name that ExportEnum wrote.
    /// </summary>
    private static T ImportEnum<T>(string name) where T : struct
    {
        // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name; it also
        // accepts a numeric string such as "2".
        return (T)Enum.Parse(typeof(T), name);
    }


    #endregion
}
