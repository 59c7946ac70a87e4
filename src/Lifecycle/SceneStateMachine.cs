/*
 * Tracks the current scene lifecycle state and works as an enumerator that yields a state once per
 * NextState call. NextState sets the new state, points it back at this machine and raises
 * OnStateSwitched. MoveNext returns true once for each pending switch until SetCancel is called,
 * and Invoke runs the current state.
 */
using System;
using System.Collections.Generic;
using Render.Scenes.Jobs;
using Render.Scenes.Lifecycle.States;
using UnityEngine;

namespace Render.Scenes.Lifecycle
{
    public class SceneStateMachine : ISceneStateMachine, ISceneState, IEnumerator<ISceneState>
    {
        private ISceneState _current;
        private bool _continue = false;
        private bool _cancel = false;

        public ISceneState CurrentState
        {
            get => _current;
        }

        public ISceneStateMachine StateMachine { get; set; }

        public event SwitchStateHandler OnStateSwitched;

        public SceneStateMachine()
        {
        }

        public void NextState(ISceneState state)
        {
            try
            {
                Debug.Log("Next");

                ISceneState oldState = this._current;

                this._current = state;
                this._current.StateMachine = this;

                this._continue = true;

                // No event fires for the first state, because there was no old state.
                if (oldState != null && state != null)
                {
                    OnStateSwitched?.Invoke(oldState, state);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public void Invoke(GeScene scene)
        {
            Current?.Invoke(scene);
        }

        public void SetCancel()
        {
            _cancel = true;
        }

        object System.Collections.IEnumerator.Current => CurrentState;

        public ISceneState Current => CurrentState;

        public bool MoveNext()
        {
            // Clearing _continue makes a second MoveNext without a new NextState return false.
            // After SetCancel, MoveNext always returns false, since nothing resets _cancel.
            bool status = _continue && !_cancel;
            Debug.Log($"MoveNext? (continue:{_continue}, cancel:{_cancel})");
            _continue = false;

            return status;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
        }
    }
}
