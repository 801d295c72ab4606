/*
 * Templated control that plays a playlist of media files through a MediaElement template part. The
 * read-only RunState drives the Stopped, Playing and Paused visual states. Assigning Playlist or
 * reaching the end of a file calls PlayNextVideo, which picks the next existing file and starts it
 * via PausePlay. PausePlay rewinds and then either stops a playing file or calls Play, and Play
 * falls back to PlayNextVideo when the current file is missing. Clicks first run Reset so that
 * toggling on the last file restarts the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    /// <summary>
    /// Both parts are optional: if the template lacks one, its event wiring is skipped.
    /// </summary>
    [TemplatePart(Name = "PART_MediaElement", Type = typeof(MediaElement))]
    [TemplatePart(Name = "PART_PlayButton", Type = typeof(ButtonBase))]
    [TemplateVisualState(GroupName = "VideoStates", Name = "Stopped")]
    [TemplateVisualState(GroupName = "VideoStates", Name = "Playing")]
    [TemplateVisualState(GroupName = "VideoStates", Name = "Paused")]
    public class Video : Control
    {
        #region Fields

        /// <summary>
        /// Set after the first successful SetScaling, so the control is resized at most once per
        /// instance, even if later files have another aspect ratio.
        /// </summary>
        private bool _rescaled;

        private MediaElement _part_mediaElement;
        private ButtonBase _part_PlayButton;

        #endregion Fields

        #region Constructors

        static Video()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Video), new FrameworkPropertyMetadata(typeof(Video)));
        }

        #endregion Constructors

        #region API

        /// <summary>
        /// Apply the control template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _part_mediaElement = GetTemplateChild("PART_MediaElement") as MediaElement;
            if (_part_mediaElement != null)
            {
                _part_mediaElement.MediaEnded += MediaEnded;
                _part_mediaElement.MediaFailed += MediaFailed;
                _part_mediaElement.MediaOpened += MediaOpened;
                _part_mediaElement.BufferingStarted += BufferingStarted;

                // A playlist assigned before the template existed may already have set RunState to
                // Playing without an element to play. This starts the element that arrived later.
                if (RunState == VideoRunState.Playing)
                {
                    _part_mediaElement.Play();
                }
            }

            _part_PlayButton = GetTemplateChild("PART_PlayButton") as ButtonBase;
            if (_part_PlayButton != null)
            {
                _part_PlayButton.Click += PlayButtonClick;
            }

            // Aligns the visual state with RunState, because its change callback may have run
            // before the template's states existed.
            PersistVisualState();
        }

        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same toggle as the play button: if the last file is current, Reset first moves back
            // to the first file.
            Reset();

            PausePlay();

            base.OnMouseDown(e);
        }

        #endregion API

        #region Dependency Properties

        #region CurrentFile

        /// <summary>
        /// Read-only outside the control. PlayNextVideo finds the current position by looking this
        /// value up in the filtered playlist.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentFilePropertyKey = DependencyProperty.RegisterReadOnly("CurrentFile", typeof(string), typeof(Video), new PropertyMetadata(null));
        public static readonly DependencyProperty CurrentFileProperty = CurrentFilePropertyKey.DependencyProperty;

        [Description("Gets the path to the current media file.")]
        public string CurrentFile
        {
            get { return (string)GetValue(CurrentFileProperty); }
            protected set { SetValue(CurrentFilePropertyKey, value); }
        }

        #endregion CurrentFile

        #region RunState

        public enum VideoRunState
        {
            Stopped,
            Playing,
            Paused
        }

        /// <summary>
        /// Starts at Stopped. Every change calls PersistVisualState so the VideoStates group
        /// follows it.
        /// </summary>
        private static readonly DependencyPropertyKey RunStatePropertyKey = DependencyProperty.RegisterReadOnly("RunState", typeof(VideoRunState), typeof(Video), new PropertyMetadata(VideoRunState.Stopped, OnRunStatePropertyChanged));
        public static readonly DependencyProperty RunStateProperty = RunStatePropertyKey.DependencyProperty;

        [Description("Gets the playstate to the current media file.")]
        public VideoRunState RunState
        {
            get { return (VideoRunState)GetValue(RunStateProperty); }
            protected set { SetValue(RunStatePropertyKey, value); }
        }

        /// <summary>
        /// When RunState property value changed.
        /// Update the visual state of the Control.
        /// </summary>
        private static void OnRunStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Video)sender).PersistVisualState();
        }

        #endregion RunState

        #region Playlist

        /// <summary>
        /// Assigning a list advances at once. If CurrentFile is not in the new list, IndexOf gives
        /// -1 and playback starts at its first existing file.
        /// </summary>
        public static readonly DependencyProperty PlaylistProperty = DependencyProperty.Register("Playlist", typeof(IEnumerable<string>), typeof(Video), new PropertyMetadata(null, OnPlaylistPropertyChanged));

        [Category("Common Properties")]
        [Description("Gets or Sets the list of mediafiles.")]
        public IEnumerable<string> Playlist
        {
            get { return (IEnumerable<string>)GetValue(PlaylistProperty); }
            set { SetValue(PlaylistProperty, value); }
        }

        private static void OnPlaylistPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Video)sender).PlayNextVideo();
        }

        #endregion Playlist

        #region AutoRepeat

        /// <summary>
        /// Read only in PlayNextVideo, when moving past the last file.
        /// </summary>
        public static readonly DependencyProperty AutoRepeatProperty = DependencyProperty.Register("AutoRepeat", typeof(bool), typeof(Video));

        [Category("Common Properties")]
        [Description("Gets or Sets wheter the playlist must repeat when finished.")]
        public bool AutoRepeat
        {
            get { return (bool)GetValue(AutoRepeatProperty); }
            set { SetValue(AutoRepeatProperty, value); }
        }

        #endregion AutoRepeat

        #region CorrectScaling

        public static readonly DependencyProperty CorrectScalingProperty = DependencyProperty.Register("CorrectScaling", typeof(bool), typeof(Video));

        [Category("Common Properties")]
        [Description("Gets or Sets wheter the mediafiles must scale to it's natural size.")]
        public bool CorrectScaling
        {
            get { return (bool)GetValue(CorrectScalingProperty); }
            set { SetValue(CorrectScalingProperty, value); }
        }

        #endregion CorrectScaling

        #endregion Dependency Properties

        #region Event Handlers

        private void PlayButtonClick(object sender, RoutedEventArgs e)
        {
            Reset();

            PausePlay();
        }

        private void BufferingStarted(object sender, RoutedEventArgs e)
        {
            // Buffering counts as playing, so the Playing state shows while media loads.
            RunState = VideoRunState.Playing;
        }

        private void MediaOpened(object sender, RoutedEventArgs e)
        {
            RunState = VideoRunState.Playing;

            if (CorrectScaling)
            {
                SetScaling();
            }
        }

        private void MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // A failure stops the control without moving on to the next file.
            RunState = VideoRunState.Stopped;
        }

        private void MediaEnded(object sender, RoutedEventArgs e)
        {
            PlayNextVideo();
        }

        #endregion Event Handlers

        #region Methods

        private void PlayNextVideo()
        {
            // Set first so the control ends up stopped when there is no next file.
            RunState = VideoRunState.Stopped;

            // Empty entries and paths to missing files are dropped, so the indexes below refer to
            // the filtered list.
            var data = Playlist?.Where(v => !string.IsNullOrEmpty(v) && File.Exists(v)).ToList();
            if (data != null && data.Count > 0)
            {
                // With three files: if the second is current, next is 2 and the third plays. If
                // the third is current, next is 3, which only proceeds with AutoRepeat, and 3 % 3
                // wraps to 0. If CurrentFile is null or unlisted, next is 0.
                var next = data.IndexOf(CurrentFile) + 1;
                if (next < data.Count || AutoRepeat)
                {
                    var index = next % data.Count;
                    CurrentFile = data[index];

                    // RunState was just set to Stopped, so PausePlay takes its Play branch and
                    // starts the new file.
                    PausePlay();
                }
            }
        }

        private void Play()
        {
            if (!string.IsNullOrEmpty(CurrentFile) && File.Exists(CurrentFile))
            {
                RunState = VideoRunState.Playing;
                _part_mediaElement?.Play();
            }
            else
            {
                // PlayNextVideo selects only files that exist before calling back through
                // PausePlay.
                PlayNextVideo();
            }
        }

        private void SetScaling()
        {
            if (_rescaled) return;

            // This is null when the element is missing; the scaling is then retried on a later
            // MediaOpened. For 1920x1080 the ratio is about 1.78. In a 400x400 control, 400*1.78 =
            // 711 is not below 400, so Height becomes 400/1.78 ≈ 225. In a 1000x300 control, Width
            // becomes 300*1.78 ≈ 533.
            var ratio = _part_mediaElement?.NaturalVideoWidth / (double?)_part_mediaElement?.NaturalVideoHeight;
            if (!ratio.HasValue) return;

            if (ActualHeight * ratio < ActualWidth)
            {
                Width = ActualHeight * ratio.Value;
            }
            else
            {
                Height = ActualWidth / ratio.Value;
            }

            _rescaled = true;
        }

        private void PausePlay()
        {
            if (_part_mediaElement != null)
            {
                // Always rewinds, so pausing acts as a stop and resuming restarts the file from
                // the beginning.
                _part_mediaElement.Position = TimeSpan.Zero;
            }

            if (RunState == VideoRunState.Playing)
            {
                _part_mediaElement?.Stop();
                RunState = VideoRunState.Paused;
            }
            else
            {
                Play();
            }
        }

        private void Reset()
        {
            var data = Playlist?.Where(v => !string.IsNullOrEmpty(v) && File.Exists(v)).ToList();
            // Acts only when CurrentFile is the last existing entry. The following toggle, if
            // stopped, then plays the first file instead of replaying the last one.
            if (!data.IsNullOrEmpty() && data.IndexOf(CurrentFile) == data.Count - 1)
            {
                CurrentFile = data[0];
            }
        }

        private void PersistVisualState()
        {
            switch (RunState)
            {
                case VideoRunState.Playing:
                    VisualStateManager.GoToState(this, "Playing", true);
                    break;
                case VideoRunState.Stopped:
                    VisualStateManager.GoToState(this, "Stopped", true);
                    break;
                case VideoRunState.Paused:
                    VisualStateManager.GoToState(this, "Paused", true);
                    break;
                default:
                    // Reached only by values cast from integers outside the three defined members.
                    throw new NotSupportedException($"VideoRunState {RunState} is not supported.");
            }
        }

        #endregion Methods
    }
}
