/*
 * Wraps an Animator for a skating character, with bools for run, land and slide, triggers for
 * jump, high jump, left, right, death and relive, and the weight of animator layer 1. Every setter
 * except SetSkateSlideWeight does nothing while the object is inactive. Both jump setters also
 * clear the slide bool, so a jump cancels a slide pose. ClearAllStates resets all six triggers and
 * sets the three bools false.
 */
using UnityEngine;

public class SkateAnimator : MonoBehaviour
{
        private const int SKATE_LAYER = 1;
        private Animator mAnimator;
        /// <summary>
        /// Parameter names are hashed once per instance, so each call passes an int id rather than
        /// a string.
        /// </summary>
        private readonly int JUMP_STATE = Animator.StringToHash("IsJump");
        private readonly int RUN_STATE = Animator.StringToHash("IsRun");
        private readonly int LAND_STATE = Animator.StringToHash("IsLand");
        private readonly int LEFT_STATE = Animator.StringToHash("IsRunLeft");
        private readonly int RIGHT_STATE = Animator.StringToHash("IsRunRight");
        private readonly int DEATH_STATE = Animator.StringToHash("IsDead");
        private readonly int RELIVE_STATE = Animator.StringToHash("IsRelive");
        private readonly int SLIDE_STATE = Animator.StringToHash("IsSlide");
        private readonly int JUMPHIGH_STATE = Animator.StringToHash("IsJumpHigh");


        /// <summary>
        /// The Animator is fetched on every enable, so every other method needs OnEnable to have
        /// run first.
        /// </summary>
        void OnEnable()
        {
                mAnimator = GetComponent<Animator>();
        }

        /// <summary>
        /// Triggers are reset directly, but the three bools go through the guarded setters, so
        /// while the object is inactive only the triggers are cleared.
        /// </summary>
        public void ClearAllStates()
        {                      
                mAnimator.ResetTrigger(JUMP_STATE);    
                SetLand(false);
                SetSlide(false);
                SetRun(false);

                mAnimator.ResetTrigger(LEFT_STATE);
                mAnimator.ResetTrigger(RIGHT_STATE);
                mAnimator.ResetTrigger(DEATH_STATE);
                mAnimator.ResetTrigger(RELIVE_STATE);
                mAnimator.ResetTrigger(JUMPHIGH_STATE);
        }

        public void SetRun(bool value)
        {
                // activeSelf checks only this GameObject's own flag, not whether its parents are
                // active.
                if (gameObject.activeSelf)
                {
                        mAnimator.SetBool(RUN_STATE, value);
                }
        }

        public void SetJump()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(JUMP_STATE);
                        SetSlide(false);
                }
        }

        public void SetLand(bool value)
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetBool(LAND_STATE, value);
                }
        }

        public void SetSlide(bool value)
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetBool(SLIDE_STATE, value);
                }
        }

        public void SetLeft()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(LEFT_STATE); 
                }
        }

        public void SetRight()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(RIGHT_STATE); 
                }
        }

        public void SetDeath()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(DEATH_STATE);
                }
        }

        public void SetRelive()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(RELIVE_STATE); 
                }
        }

        public void SetJumpHigh()
        {
                if (gameObject.activeSelf)
                {
                        mAnimator.SetTrigger(JUMPHIGH_STATE);
                        SetSlide(false);
                }
        }

        /// <summary>
        /// Not guarded by activeSelf; Unity takes a weight from 0 to 1, blending layer 1 over the
        /// layers beneath it.
        /// </summary>
        public void SetSkateSlideWeight(float value)
        {
                mAnimator.SetLayerWeight(SKATE_LAYER, value);
        }
}
