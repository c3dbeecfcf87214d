/*
 * Button clicks play the "Sound/Upgrade" clip through the SoundMgr singleton.
 */
using UnityEngine;

public class AudioManager : Singlton<AudioManager>
{
    public void ClcickButton()
    {
        MonoSinglton<SoundMgr>.Instance.PlaySound("Sound/Upgrade");
    }
}
