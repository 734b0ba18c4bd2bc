/// <summary>What AudioPlayer.Play plays: a sound file name and whether it loops.</summary>
public class AudioParms
{
	public string file;
	public bool loop;

	public AudioParms(string file)
	{
		this.file = file;
	}

	/// <summary>Makes the sound loop until AudioPlayer.Stop is called with its id.</summary>
	public AudioParms Loop()
	{
		loop = true;
		return this;
	}
}
