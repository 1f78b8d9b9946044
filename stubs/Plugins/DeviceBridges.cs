// Stand-ins for the native device bridges (Android tools, the iOS audio player, the iOS store, iOS permission requests): components the game adds; no device behind them.
using UnityEngine;

/// <summary>A native bridge receives the device's messages by object name, so it lives across scenes.</summary>
public class DeviceBridge : MonoBehaviour
{
    protected virtual void Awake() { DontDestroyOnLoad(gameObject); }
}

public class AndroidToolManager : DeviceBridge { }

public class IOSAudioPlayerManager : DeviceBridge { }

public class IOSStoreManager : DeviceBridge { }

public class IOSRequestAuthorization : DeviceBridge { }
