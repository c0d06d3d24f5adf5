// Stand-in for the AndroidAudioBypass plug-in: a sound played is printed.
using System;
using UnityEngine;

namespace AndroidAudioBypass
{
	public class BypassAudioManager : MonoBehaviour { }

	public class BypassAudioSource : MonoBehaviour
	{
		public BypassAudioManager m_bypassAudioManager;
		public void Play() { Console.WriteLine("sound: " + name); }
	}
}
