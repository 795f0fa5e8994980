/// <summary>
/// Declares a frame lifecycle with activation state, load/release and per-frame updates.
/// </summary>
interface IFrame
{
    bool Actived { get; }

    void Init();

    void DeInit();

    void Active();

    void DeActive();

    void Load();

    void Release();

    void Update();

    void LateUpdate();
}
