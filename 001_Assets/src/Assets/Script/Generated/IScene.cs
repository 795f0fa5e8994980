/*
 * Declares a scene with a name, float load progress and loaded flag.
 */
using System;

interface IScene
{
    string Name { get; }
   
    float Progress { get; }

    bool Loaded { get; }

    void Init();

    void DeInit();

    void UpdateProgress(float progress);
   
}
