using UnityEngine;

/// <summary>
/// The game's audio sources: the music and the sound effects, with their volumes.
/// </summary>
public class SoundMachine : MonoBehaviour {
	public AudioSource MusicTrack;
	public AudioSource[] SfxTracks;

	/// <summary>
	/// Volumes from 0 to 1.
	/// </summary>
	public void SetVolumes(float music, float sfx) {
		if (MusicTrack != null) {
			MusicTrack.volume = music;
		}
		if (SfxTracks != null) {
			foreach (AudioSource track in SfxTracks) {
				track.volume = sfx;
			}
		}
	}
}
