/*
 * Binary-serialization surrogates let a formatter write Unity value types, textures and game
 * objects that cannot serialize themselves. In each surrogate, GetObjectData writes named entries
 * into the SerializationInfo and SetObjectData reads them back by the same names, so the key
 * strings in each pair must stay matched. The Vector3, Color and Quaternion surrogates fill in a
 * copy of the struct and return it boxed. The ISaveLoad and Missile surrogates hand the info to
 * the object's own Save and Load, and the object that Load returns becomes the deserialized
 * result.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using Models;
using FirstStrike.Player;
using System.Runtime.Serialization.Formatters.Binary;
using AI;
using Missile = Weapon;

namespace Assets.scripts.SaveLoad.Surrogates{
	internal sealed class Vector3SerializationSurrogate:ISerializationSurrogate{
		// Method called to serialize a Vector3 object
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{      
			// The formatter passes the value boxed, and each float goes under the key
			// SetObjectData reads.
			Vector3 v3 = (Vector3)obj;
			info.AddValue("x", v3.x);
			info.AddValue("y", v3.y);
			info.AddValue("z", v3.z);
		}
		
		// Method called to deserialize a Vector3 object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{         
			// Vector3 is a struct, so this cast yields a copy, and setting its fields leaves the
			// boxed obj unchanged; the copy is reboxed into obj and returned as the result.
			Vector3 v3 = (Vector3)obj;
			v3.x = (float)info.GetValue("x", typeof(float));
			v3.y = (float)info.GetValue("y", typeof(float));
			v3.z = (float)info.GetValue("z", typeof(float));
			obj = v3;
			return obj;
		}
	}

	internal sealed class ColorSerializationSurrogate:ISerializationSurrogate{
		// Method called to serialize a Color object
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{      
			// The channels are read back by name, so the order in which they are written does not
			// matter.
			Color c = (Color)obj;
			info.AddValue("a", c.a);
			info.AddValue("r", c.r);
			info.AddValue("g", c.g);
			info.AddValue("b", c.b);
		}
		
		// Method called to deserialize a Color object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{         
			// As with Vector3, the copy is filled in and reboxed, because writing to the unboxed
			// struct alone would be lost.
			Color c = (Color)obj;
			c.a = (float)info.GetValue("a", typeof(float));
			c.r = (float)info.GetValue("r", typeof(float));
			c.g = (float)info.GetValue("g", typeof(float));
			c.b = (float)info.GetValue("b", typeof(float));
			obj = c;
			return obj;
		}
	}

	internal sealed class QuaternionSerializationSurrogate:ISerializationSurrogate{
		// Method called to serialize a Quaternion object
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{      
			// The components are stored raw, and nothing normalizes the quaternion on either side.
			Quaternion q = (Quaternion)obj;
			info.AddValue("x", q.x);
			info.AddValue("y", q.y);
			info.AddValue("z", q.z);
			info.AddValue("w", q.w);
		}
		
		// Method called to deserialize a Quaternion object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{         
			Quaternion q = (Quaternion)obj;
			q.x = (float)info.GetValue("x", typeof(float));
			q.y = (float)info.GetValue("y", typeof(float));
			q.z = (float)info.GetValue("z", typeof(float));
			q.w = (float)info.GetValue("w", typeof(float));
			obj = q;
			return obj;
		}
	}

	internal sealed class Texture2DSerializationSurrogate:ISerializationSurrogate{
		// Method called to serialize a Texture2D object
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{      
			// The pixels are stored as PNG-encoded bytes, together with the texture's size.
			Texture2D t = (Texture2D)obj;
			info.AddValue("data", t.EncodeToPNG());
			info.AddValue("w", t.width);
			info.AddValue("h", t.height);
		}
		
		// Method called to deserialize a Texture2D object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{         
			// The incoming obj is not used; a new texture is built from the stored bytes.
			// LoadImage takes its size from the PNG itself, so w and h only give the starting
			// size. For example, a 512×256 texture stores w=512 and h=256 and decodes back to
			// 512×256.
			byte[] pngBytes = (byte[])info.GetValue("data", typeof(byte[]));
			int w = (int)info.GetValue("w", typeof(int));
			int h = (int)info.GetValue("h", typeof(int));

			Texture2D t = new Texture2D(w,h);
			t.LoadImage(pngBytes);

			obj = t;

			return obj;
		}
	}

	/// <summary>
	/// The object serializes itself through ISaveLoad.Save, and the object that Load returns
	/// replaces the instance the formatter created.
	/// </summary>
	internal sealed class SaveLoadSerializationSurrogate<T>:ISerializationSurrogate where T:ISaveLoad{
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{   
			((T)obj).Save(info);
		}
		
		// Method called to deserialize an ISaveLoad object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Only SerializationException is caught; any other exception from Load propagates.
			// After a catch, obj is returned as it was passed in, because the assignment never
			// ran.
			try {
				obj = ((T)obj).Load (info);
			} catch(SerializationException e) {
				Debug.LogError ("================= Serialization Error Start =================");
				Debug.LogError ("Error loading " + obj.ToString () + " - " + e.Message);
				Debug.LogError (e.StackTrace);
				Debug.LogError ("Info has " + info.MemberCount + " values stored.");
				// The log lists every stored name, type and value, so they can be compared with
				// the keys Load asked for.
				var en = info.GetEnumerator ();
				while (en.MoveNext()) {
					Debug.LogError ("Name=" + en.Name + ", ObjectType=" + en.ObjectType + ", Value=" + en.Value );
				}
				Debug.LogError ("=================  Serialization Error End  =================");
			}
			return obj;
		}
	}

	/// <summary>
	/// Weapon, used here under the alias Missile, saves and loads itself; the object its Load
	/// returns becomes the deserialized result.
	/// </summary>
	internal sealed class MissileSerializationSurrogate:ISerializationSurrogate{
		public void GetObjectData(System.Object obj, SerializationInfo info,StreamingContext context)
		{   
			Missile m = (Missile)obj;
			m.Save(info);
		}
		
		// Method called to deserialize a Missile object
		public object SetObjectData(System.Object obj,SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			Missile m = (Missile)obj;
			obj = m.Load(info);
			return obj;
		}
	}
}
