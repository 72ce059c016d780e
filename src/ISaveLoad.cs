using System.Runtime.Serialization;

/// <summary>
/// Types saved through SaveLoadSerializationSurrogate write their own values and build or find the
/// object again on load; the object Load returns takes the place of the stored one.
/// </summary>
public interface ISaveLoad
{
	void Save(SerializationInfo info);
	object Load(SerializationInfo info);
}
