/*
 * Adds nothing to SceneState; all its behaviour is inherited.
 */
using UnityEngine;

public class SceneAchievement : SceneState {
}
