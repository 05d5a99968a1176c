using UnityEngine;

/// <summary>
/// Named layers the scripts use: the layer number (Value) and its bit for a layer mask (Mask).
/// </summary>
public static class LayerMasks
{
    public struct Layer
    {
        public int Value;

        public Layer(string name)
        {
            Value = LayerMask.NameToLayer(name);
        }

        public int Mask
        {
            get { return 1 << Value; }
        }
    }

    // Map props on this layer are combined by the runtime mesh batcher.
    public static readonly Layer LRMB = new Layer("Default");
    public static readonly Layer LGround = new Layer("Ground");
}
