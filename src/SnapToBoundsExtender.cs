/*
 * Lets the user drag a form by pressing the left mouse button on it or on chosen controls. Mouse
 * down records the negated pointer position and the form's location. Each move places the form at
 * that start location plus the pointer's travel, and a left button release ends the drag.
 * Optionally the position is first clamped to the working area, then snapped to any edge within 10
 * pixels. Wiring comes either from the constructors taking a form or from the SnapToBounds
 * extender property, and all wired controls share one drag state and one managed form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lorlatra.Windows.Forms
{
    [ProvideProperty("SnapToBounds", typeof(Control))]
    public class SnapToBoundsExtender : Component, IExtenderProvider
    {
        #region Fields

        /// <summary>
        /// True from a left press until a left release; moves are ignored otherwise.
        /// </summary>
        bool _isMouseDown;
        /// <summary>
        /// Negated screen pointer at the press, so adding the current pointer gives the distance
        /// travelled.
        /// </summary>
        Point _mouseOffset;
        /// <summary>
        /// Form location at the press; each move is measured from it, so steps do not accumulate.
        /// </summary>
        Point _windowPos;
        /// <summary>
        /// Form that is moved: set by a constructor, by SetSnapToBounds for a Form, or found on the
        /// first press.
        /// </summary>
        Form _formToManage;
        bool _limitToWindowWorkingArea;
        bool _snapToWindowWorkingArea;
        /// <summary>
        /// SnapToBounds value per control; a control without an entry reads as false.
        /// </summary>
        Dictionary<Control, bool> _snapToBounds = new Dictionary<Control, bool>();

        #endregion

        #region Properties

        /// <summary>
        /// Applied after the working-area limit when both are on.
        /// </summary>
        public bool SnapToWindowWorkingArea
        {
            get { return _snapToWindowWorkingArea; }
            set { _snapToWindowWorkingArea = value; }
        }

        public bool LimitToWindowWorkingArea
        {
            get { return _limitToWindowWorkingArea; }
            set { _limitToWindowWorkingArea = value; }
        }

        #endregion

        #region Constructors

        public SnapToBoundsExtender()
        { }

        public SnapToBoundsExtender(Form formToManage)
        {
            _formToManage = formToManage;
            // This constructor wires the form's mouse events; with the parameterless one,
            // SetSnapToBounds wires each control and a Form so set becomes _formToManage.
            _formToManage.MouseDown += MouseDownHandler;
            _formToManage.MouseMove += MouseMoveHandler;
            _formToManage.MouseUp += MouseUpHandler;
        }

        public SnapToBoundsExtender(Form formToManage, UserControl controlToRegisterForMouseEvents)
            : this(formToManage)
        {
            // The user control feeds the same handlers and shared drag state as the form.
            controlToRegisterForMouseEvents.MouseDown += MouseDownHandler;
            controlToRegisterForMouseEvents.MouseMove += MouseMoveHandler;
            controlToRegisterForMouseEvents.MouseUp += MouseUpHandler;
        }

        #endregion

        #region Mouse Event Handlers

        private void MouseUpHandler(object sender, MouseEventArgs e)
        {
            // Only a left release ends a drag.
            if (e.Button == MouseButtons.Left && _isMouseDown)
            {
                _isMouseDown = false;
            }
        }

        private void MouseMoveHandler(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                // MousePosition is in screen coordinates, so the result does not depend on which
                // control raised the event or on the form moving under the pointer. Example: a
                // press at (500, 300) with the form at (100, 50) stores offset (-500, -300); the
                // pointer at (520, 310) gives travel (20, 10) and the form location (120, 60).
                Point newLocation = Control.MousePosition;
                newLocation.Offset(_mouseOffset.X, _mouseOffset.Y);
                Point newFormLocation = new Point(_windowPos.X + newLocation.X,
                    _windowPos.Y + newLocation.Y);

                if (_limitToWindowWorkingArea)
                {
                    newFormLocation = LimitToWorkingArea(newFormLocation);
                }

                if (_snapToWindowWorkingArea)
                {
                    // A 10-pixel snap distance.
                    newFormLocation = SnapToWorkingArea(newFormLocation, 10);
                }
                this._formToManage.Location = newFormLocation;
            }
        }

        /// <summary>
        /// SystemInformation.WorkingArea is the primary screen's desktop area minus taskbars. Each
        /// edge is tested separately, so right and bottom tests run after left and top and win when
        /// both match. Example: area 0 to 1920, form 800 wide, X 1115: 1115 + 800 = 1915, which is
        /// within 10 of 1920, so X becomes 1120.
        /// </summary>
        private Point SnapToWorkingArea(Point newLocation, int snapPixels)
        {
            if (Math.Abs(newLocation.X - SystemInformation.WorkingArea.X) < snapPixels)
            {
                // Window is near the left so Stick it to the left.
                newLocation.X = SystemInformation.WorkingArea.X;
            }

            if (Math.Abs(newLocation.Y - SystemInformation.WorkingArea.Y) < snapPixels)
            {
                // Window is near the top so Stick it to the top.
                newLocation.Y = SystemInformation.WorkingArea.Y;
            }

            if (Math.Abs(newLocation.X + this._formToManage.Width - SystemInformation.WorkingArea.Right) < snapPixels)
            {
                // Window right side is near the right border. Stick it to the right.
                newLocation.X = (SystemInformation.WorkingArea.Right - this._formToManage.Width);
            }

            if (Math.Abs(newLocation.Y + this._formToManage.Height - SystemInformation.WorkingArea.Bottom) < snapPixels)
            {
                // Window bottom is near the bottom border. Stick it to the bottom.
                newLocation.Y = SystemInformation.WorkingArea.Bottom - this._formToManage.Height;
            }

            return newLocation;

        }

        /// <summary>
        /// Left and top are clamped first, then right and bottom may replace them. Example: area 0
        /// to 1920, form 800 wide, X 1500: 1500 + 800 exceeds 1920, so X becomes 1120; X -30
        /// becomes 0.
        /// </summary>
        private Point LimitToWorkingArea(Point newLocation)
        {
            Point location = new Point();

            #region Limit Left
            if (newLocation.X < SystemInformation.WorkingArea.X)
            {
                location.X = SystemInformation.WorkingArea.X;
            }
            else
            {
                location.X = newLocation.X;
            }
            #endregion

            #region Limit Top
            if (newLocation.Y < SystemInformation.WorkingArea.Y)
            {
                location.Y = SystemInformation.WorkingArea.Y;
            }
            else
            {
                location.Y = newLocation.Y;
            }
            #endregion

            #region Limit Right
            if (newLocation.X + this._formToManage.Width > SystemInformation.WorkingArea.Right)
            {
                location.X = SystemInformation.WorkingArea.Right - this._formToManage.Width;
            }
            #endregion

            #region Limit Bottom
            if (newLocation.Y + this._formToManage.Height > SystemInformation.WorkingArea.Bottom)
            {
                location.Y = SystemInformation.WorkingArea.Bottom - this._formToManage.Height;
            }
            #endregion

            return location;
        }

        private void MouseDownHandler(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Screen coordinates are used, matching MouseMoveHandler, so presses on any wired
                // control line up.
                _mouseOffset = new Point(-Control.MousePosition.X, -Control.MousePosition.Y);
                _isMouseDown = true;
                // Set by the designer on child controls alone, the extender moves their form.
                if (_formToManage == null)
                    _formToManage = ((Control)sender).FindForm();
                // Read after the managed form is known; a press on a child control set only
                // through the designer finds its form first.
                _windowPos = _formToManage.Location;
            }
        }
        #endregion

        #region IExtenderProvider Members

        public bool CanExtend(object extendee)
        {
            // Any control, forms included, gets the SnapToBounds property in the designer.
            return extendee is Control;
        }

        public bool GetSnapToBounds(Control control)
        {
            bool snapToBounds;
            // False when no entry exists, as well as when the stored value is false.
            return _snapToBounds.TryGetValue(control, out snapToBounds) && snapToBounds;
        }

        public void SetSnapToBounds(Control control, bool snapToBounds)
        {
            // Returning on no change keeps handlers from being attached twice; setting false on an
            // unknown control adds no entry.
            if (GetSnapToBounds(control) == snapToBounds)
                return;
            _snapToBounds[control] = snapToBounds;
            if (snapToBounds)
            {
                // A Form set to true becomes the managed form, replacing any earlier one.
                if (control is Form)
                    _formToManage = (Form)control;
                control.MouseDown += MouseDownHandler;
                control.MouseMove += MouseMoveHandler;
                control.MouseUp += MouseUpHandler;
            }
            else
            {
                // The control no longer starts drags; _formToManage and its entry are kept.
                control.MouseDown -= MouseDownHandler;
                control.MouseMove -= MouseMoveHandler;
                control.MouseUp -= MouseUpHandler;
            }
        }

        #endregion
    }
}
