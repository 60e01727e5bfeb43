using System.Collections.Generic;
namespace RalnoRen
{
    public class ViewModel
    {
        public List<MessageListClass> MessageList { get; set; }

        /// <summary>
        /// Fetches from Twilio synchronously, so construction blocks until the request returns.
        /// </summary>
        public ViewModel(string Mode)
        {
            //构造器是 XAML设计资源类 数据源 固定格式
            //但返回的数据格式 都必须为固定格式
            //从Twilio里拉取消息
            MessageList = MessageListClass.GetMessageList(Mode);
        }

    }

}
