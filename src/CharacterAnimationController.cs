using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a character's sprite animations: each state maps to a clip name of the exSpriteAnimation
/// on the character or its children.
/// </summary>
public class CharacterAnimationController : MonoBehaviour
{
    [System.Serializable]
    public class StateClip
    {
        public CharacterAnimation.CharacterAnimationState State;
        public string ClipName;
    }

    public List<StateClip> Clips = new List<StateClip>();

    public void SetAnimationName(CharacterAnimation.CharacterAnimationState p_state, string p_name)
    {
        StateClip l_clip = Clips.Find(c => c.State == p_state);
        if (l_clip == null)
        {
            Clips.Add(new StateClip { State = p_state, ClipName = p_name });
        }
        else
        {
            l_clip.ClipName = p_name;
        }
    }

    public string GetAnimationState(CharacterAnimation.CharacterAnimationState p_state)
    {
        StateClip l_clip = Clips.Find(c => c.State == p_state);
        return l_clip == null ? null : l_clip.ClipName;
    }

    /// <summary>
    /// Among inactive children too: the end of the level hides a base, then reads its clips.
    /// </summary>
    private exSpriteAnimation SpriteAnimation
    {
        get
        {
            exSpriteAnimation[] l_animations = GetComponentsInChildren<exSpriteAnimation>(true);
            return l_animations.Length > 0 ? l_animations[0] : null;
        }
    }

    public void PlayAnimation(string p_name)
    {
        exSpriteAnimation l_animation = SpriteAnimation;
        if (l_animation != null && !string.IsNullOrEmpty(p_name))
        {
            l_animation.Play(p_name);
        }
    }

    /// <summary>
    /// In seconds; 0 for a clip that is not there.
    /// </summary>
    public float GetAnimationLength(string p_name)
    {
        exSpriteAnimation l_animation = SpriteAnimation;
        exSpriteAnimState l_state = l_animation == null || p_name == null ? null : l_animation.GetAnimation(p_name);
        return l_state == null ? 0 : l_state.length;
    }
}
