/*
 * Holds two actions, one for OK and one for cancel.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    public class ConfirmCallback
    {
        public Action OnOk;
        public Action OnCancel;
    }
}
