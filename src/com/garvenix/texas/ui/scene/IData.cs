using System.Collections;

namespace com.garvenix.texas.ui.scene {

	/// <summary>
	/// IData接口
	/// 一个处理网络数据的接口类
	/// </summary>
	public interface IData {

		/// <summary>
		/// Gets a value indicating whether this instance is handleable.
		/// </summary>
		/// <value><c>true</c> if this instance is handleable; otherwise, <c>false</c>.</value>
		bool isHandleable {
			get;
		}

		/// <summary>
		/// Handles the data.处理网络数据的方法
		/// </summary>
		/// <returns><c>true</c>, if no need to check other handler, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		/// <param name="code">Code.</param>
		/// <param name="msg">Message.</param>
		/// <param name="data">Data.</param>
		bool handleData( CMDType type, string code, string msg, Hashtable data );
		
	}
}
