/*
 * Holds the option lists and the current selections for a game and server picker. The constructor
 * fills two string lists and three lists of GameSelectedModel, and each list is set only there.
 * Only SelectedFruit and SelectedDistrict raise PropertyChanged, and only when their value
 * actually changes. Changing SelectedFruit does not touch District or SelectedDistrict, so the two
 * choices are independent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Voice.ViewModels
{
    /// <summary>
    /// 文本需求VIewModel
    /// </summary>
    public class TextNeddsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 选择区服集合
        /// </summary>
        IList<string> fruits;

        /// <summary>
        /// 选择区服属性
        /// </summary>
        public IList<string> Fruits
        {
            get { return fruits; }
            // Only the constructor assigns this list. It raises no change notification, so a
            // binding sees just the list built at construction.
            private set { fruits = value; }
        }

        /// <summary>
        /// 选择区服数据
        /// </summary>
        IList<string> district;

        /// <summary>
        /// 选择区服数据
        /// </summary>
        public IList<string> District
        {
            get { return district; }
            private set { district = value; }
        }

        /// <summary>
        /// The setter is public and raises no PropertyChanged, so a binding does not learn when the
        /// list is replaced.
        /// </summary>
        public List<GameSelectedModel> DanSelected { get; set; } = new List<GameSelectedModel>();
        public List<GameSelectedModel> PriceSelected { get; set; } = new List<GameSelectedModel>();
        public List<GameSelectedModel> SexSelected { get; set; } = new List<GameSelectedModel>();

        /// <summary>
        /// 选择游戏以及区服属性
        /// </summary>
        string selectedFruit = "苹果微信";

        /// <summary>
        /// The default value equals the first entry added to Fruits, so the initial selection is
        /// one of the offered items.
        /// </summary>
        public string SelectedFruit
        {
            get
            {
                return selectedFruit;
            }
            set
            {
                // Skipping equal values avoids a needless PropertyChanged event, for example when
                // a two-way binding writes back the value it just read.
                if (selectedFruit != value)
                {
                    selectedFruit = value;
                    OnPropertyChanged("SelectedFruit");
                }
            }
        }

        /// <summary>
        /// 选择游戏以及区服属性
        /// </summary>
        string selectedDistrict = "苹果1区";

        /// <summary>
        /// The default value equals the first entry of District.
        /// </summary>
        public string SelectedDistrict
        {
            get
            {
                return selectedDistrict;
            }

            set
            {
                if (selectedDistrict != value)
                {
                    selectedDistrict = value;
                    OnPropertyChanged("SelectedDistrict");
                }
            }
        }

        /// <summary>
        /// 游戏选层数据构造方法
        /// </summary>
        public TextNeddsViewModel()
        {
            Fruits = new List<string>
            {
                "苹果微信",
                "苹果QQ",
                "安卓微信",
                "安卓QQ",
                "安卓4区"
            };

            District = new List<string>
            {
                "苹果1区",
                "苹果2区",
                "苹果3区",
                "苹果4区",
                "苹果5区",
                "安卓1区",
                "安卓2区",
                "安卓3区",
                "安卓4区",
            };
            // Each rank entry sets only GName, so GPrice and GSex stay null. The price and sex
            // lists below likewise set only their own property.
            DanSelected.Add(new GameSelectedModel { GName = "尴尬黄铜" });
            DanSelected.Add(new GameSelectedModel { GName = "王者" });
            DanSelected.Add(new GameSelectedModel { GName = "段位不限" });
            DanSelected.Add(new GameSelectedModel { GName = "牛逼青铜" });
            DanSelected.Add(new GameSelectedModel { GName = "钢铁不屈" });
            DanSelected.Add(new GameSelectedModel { GName = "我就牛逼" });

            PriceSelected.Add(new GameSelectedModel { GPrice = "5排币" });
            PriceSelected.Add(new GameSelectedModel { GPrice = "5-10排币" });
            PriceSelected.Add(new GameSelectedModel { GPrice = "10-25排币" });
            PriceSelected.Add(new GameSelectedModel { GPrice = "25以上" });
            PriceSelected.Add(new GameSelectedModel { GPrice = "价格不限" });

            SexSelected.Add(new GameSelectedModel { GSex = "男" });
            SexSelected.Add(new GameSelectedModel { GSex = "女" });
            SexSelected.Add(new GameSelectedModel { GSex = "性别不限" });
        }

        /// <summary>
        /// 感知游戏区服
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 游戏区服委派
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A single model class serves all three lists, and each list fills a different one of its
        /// properties.
        /// </summary>
        public class GameSelectedModel
        {
            public string GName { get; set; }
            public string GPrice { get; set; }
            public string GSex { get; set; }
        }
    }
}
