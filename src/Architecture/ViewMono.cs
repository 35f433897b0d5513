using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Architecture
{
    /// <summary>
    /// Opens and closes a view's GameObject and reports each change of its state.
    /// </summary>
    public class ViewMono : MonoBehaviour
    {
        /// <summary>
        /// Raised on every change with the old state, which is null for the first one.
        /// </summary>
        public event Action<ViewState?, ViewState> StateChanged;

        public ViewState? CurrentState { get; private set; }

        public bool IsOpened()
        {
            return CurrentState == ViewState.Opened;
        }

        public UniTask OpenAsync()
        {
            gameObject.SetActive(true);
            SetState(ViewState.Opened);
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// Stays Closing for one frame, then closes unless it was reopened meanwhile.
        /// </summary>
        public async UniTask CloseAsync()
        {
            SetState(ViewState.Closing);
            await UniTask.Yield();

            if (CurrentState == ViewState.Closing)
                CloseInstantly();
        }

        public void CloseInstantly()
        {
            SetState(ViewState.Closed);
            gameObject.SetActive(false);
        }

        private void SetState(ViewState state)
        {
            var old = CurrentState;
            CurrentState = state;
            StateChanged?.Invoke(old, state);
        }
    }
}
