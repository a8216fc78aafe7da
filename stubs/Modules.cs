// A stand-in for Unity's UI, TextMeshPro and URP post-processing API, only for running the game's
// scripts here; it is not Unity. It holds just the members that src/ and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;
    }

    public class VolumeProfile : Object
    {
        public readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class VolumeComponent : Object
    {
    }

    public abstract class VolumeParameter
    {
        public abstract void SetValue(VolumeParameter parameter);
    }

    public class MinFloatParameter : VolumeParameter
    {
        /// <summary>
        /// A plain field that takes any number here, unlike URP, whose MinFloatParameter raises a
        /// value below min to min.
        /// </summary>
        public float value;
        public float min;
        public bool overrideState;

        public MinFloatParameter(float value, float min, bool overrideState = false)
        {
            this.value = value;
            this.min = min;
            this.overrideState = overrideState;
        }

        public override void SetValue(VolumeParameter parameter)
        {
            value = ((MinFloatParameter)parameter).value;
        }
    }

    public class NoInterpMinFloatParameter : MinFloatParameter
    {
        public NoInterpMinFloatParameter(float value, float min, bool overrideState = false) : base(value, min, overrideState)
        {
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
        public MinFloatParameter threshold = new MinFloatParameter(1, 0);
    }
}
