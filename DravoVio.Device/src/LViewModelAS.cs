/*
 * A base view model that holds a device reference and raises PropertyChanged with a
 * caller-supplied property name so that bound controls refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DravoVio.Device
{
    public class LViewModelAS : INotifyPropertyChanged
    {
        #region ● 필드 정의

        private PropertyChangedEventHandler nPropertyChanged;

        #endregion


        #region ● [event] 속성변경 이벤트 처리기

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized makes add and remove lock on the instance, so subscribers added or
            // removed from different threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { nPropertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { nPropertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the field is null, so the call is skipped.
            if (nPropertyChanged != null)
            {
                // 사용자 인터페이스를 갱신하기 위해 화면에 표시된 컨트롤의 값을 변경한다
                PropertyChangedEventArgs eventArgument = new PropertyChangedEventArgs(propertyName);
                nPropertyChanged(this, eventArgument);
            }
        }

        #endregion


        #region ● [property] 장치 객체

        /// <summary>
        /// Assigning Device does not call OnPropertyChanged.
        /// </summary>
        public LDeviceIF Device { get; set; }

        #endregion
    }
}
