/*
 * Keeps a back stack of visited view models and moves between them. Each entry records a view
 * model type and the state captured when it was pushed, and the top entry normally stands for the
 * current view. Forward navigation resolves a view model through IoC, restores any given state,
 * pushes an entry, sets CurrentView and sends a NavigationCommand through the messenger. The back
 * methods pop entries, restore the new top entry's stored state and send the same command without
 * pushing again.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class NavigationService : INavigationService
    {
        private readonly IMessengerService _messenger;
        /// <summary>
        /// Entries are only ever pushed or popped, never edited in place.
        /// </summary>
        private readonly Stack<NavigationState> _history = new Stack<NavigationState>();

        public NavigationService(IMessengerService messenger)
        {
            _messenger = messenger;
        }

        public bool CanGoBack()
        {
            // More than one entry is needed because the top entry is the current view: with stack
            // [B, A] going back is possible, with [A] alone it is not.
            return _history.Count > 1;
        }

        public bool CanGoBack(ScreenType screen)
        {
            // ToArray lists entries from top to bottom, and the scan includes the current top
            // entry, so asking for the screen already shown returns true.
            var history = _history.ToArray();

            foreach (var item in history)
            {
                if (item?.State is IScreenViewState state && state.Screen == screen)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pops every entry except the first one pushed, then shows it without pushing again so the
        /// home entry is not duplicated; Peek needs that entry to exist. A supplied stateOverwrite
        /// is restored into the view model, but the stored entry keeps its old state.
        /// </summary>
        public void GoHome(IViewState stateOverwrite = null)
        {
            while (_history.Count > 1)
            {
                _history.Pop();
            }

            var item = _history.Peek();

            NavigateTo(item.ViewModelType, stateOverwrite ?? item.State, false);
        }

        public void GoBack(ScreenType screen)
        {
            // This check ensures a matching entry exists, which is what stops the loop below from
            // popping the stack empty.
            if (!CanGoBack(screen))
            {
                return;
            }
            
            NavigationState item;
            var inScreen = false;
            
            // Pops from the top until an entry whose state is a screen state for this screen is on
            // top; that entry stays as the new current one. Entries without a screen state never
            // set inScreen and are popped. Example: top-first [C(Y), B(no screen), A(X)] going
            // back to X pops C and B and shows A.
            do
            {
                item = _history.Peek();

                if (item.State is IScreenViewState state)
                {
                    inScreen = state.Screen == screen;
                }

                if (!inScreen)
                {
                    _history.Pop();
                }
            } while (!inScreen);

            // If this is not an IViewModel the method returns with the popped entries already gone
            // and CurrentView unchanged.
            var viewModel = IoC.Get(item.ViewModelType) as IViewModel;

            if (viewModel == null)
            {
                return;
            }

            if (item.State != null)
            {
                viewModel.Restore(item.State);
            }

            CurrentView = item.ViewModelType;

            _messenger.Send(new NavigationCommand(viewModel));
        }

        public void GoBack()
        {
            if (!CanGoBack())
            {
                return;
            }

            // Discards the current entry; the previous one stays on the stack and becomes current,
            // so it is not pushed again.
            var item = _history.Pop();

            // current item
            if (_history.Count == 0)
            {
                return;
            }

            item = _history.Peek();

            var viewModel = IoC.Get(item.ViewModelType) as IViewModel;

            if (viewModel == null)
            {
                return;
            }

            if (item.State != null)
            {
                viewModel.Restore(item.State);
            }

            CurrentView = item.ViewModelType;

            _messenger.Send(new NavigationCommand(viewModel));
        }

        private void Push(IViewModel viewModel)
        {
            // The state is captured right after NavigateTo has restored any supplied state, so the
            // entry holds what the view model reports on arrival, not on departure.
            var state = viewModel.GetState();

            var item = new NavigationState
            {
                State = state,
                ViewModelType = viewModel.GetType()
            };

            _history.Push(item);
        }

        public void NavigateTo(Type typeofViewModel)
        {
            NavigateTo(typeofViewModel, null);
        }

        public void NavigateTo(Type typeofViewModel, IViewState state, bool storeInHistory = true)
        {
            // A type that does not resolve to an IViewModel makes the call a silent no-op, with no
            // history change and no message.
            var viewModel = IoC.Get(typeofViewModel) as IViewModel;

            if (viewModel == null)
            {
                return;
            }

            if (state != null)
            {
                viewModel.Restore(state);
            }

            // With storeInHistory false the stack is left untouched, which GoHome relies on.
            if (storeInHistory)
            {
                Push(viewModel);
            }

            CurrentView = typeofViewModel;

            _messenger.Send(new NavigationCommand(viewModel));
        }

        public Type CurrentView { get; set; }

        private class NavigationState
        {
            public Type ViewModelType { get; set; }

            public IViewState State { get; set; }
        }
    }
}
