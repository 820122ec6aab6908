/*
 * Starts the game once the entry point runs. It finds the GameController and, on that controller's
 * coroutine runner, waits one frame before selecting the "Start" state registered by Construct.
 */
using Framework.Utility;
using FrameworkEngine.Locate;
using FrameworkEngine.SceneManagement;
using GameEngine.Main;
using System.Collections;
using UnityEngine;

namespace GameEngine.Main
{
    public class MainEntry : EntryBehaviour
    {
        [SerializeField] private LocateContainer m_Container;

        protected override void OnEntryStart()
        {
            base.OnEntryStart();

            var gameController = m_Container.Locate<GameController>();
            gameController.StartCoroutine(Initialize(gameController));

        }


        private IEnumerator Initialize(GameController gc)
        {
            // Defers entering "Start" by one frame after OnEntryStart.
            yield return null;
            gc.SetState("Start");
        }


    }
}
