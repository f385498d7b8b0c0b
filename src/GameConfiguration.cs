/*
 * Game-specific settings, built on the engine's generic configuration base.
 */
using UnityEngine;

public class GameConfiguration : GameEngineConfiguration<GameConfiguration> {
    [Header("Game Specific")]
    public bool dummy;
}
