/*
 * Holds four parsed configuration objects behind a lazily created singleton. WaitParseXml builds
 * them one at a time as a coroutine, waiting one fixed update after each and reporting progress.
 * Each property returns null until its matching step has run.
 */
using System.Collections;

namespace UnityFramework
{
    // xml 解析管理器
    public class XmlManager : ISingleton
    {
        #region 非继承

        private static XmlManager _instance;

        private XmlManager()
        {

        }
        #endregion

        #region 单例

        public static XmlManager Instance
        {
            get
            {
                // The first access builds the instance and runs OnSingletonInit, which is empty.
                if (_instance == null)
                {
                    _instance = new XmlManager();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }

        public void OnSingletonInit()
        {

        }

        #endregion

        /// <summary>
        /// progress is called with no null check, so callers must pass a callback.
        /// </summary>
        public IEnumerator WaitParseXml( Callback<float> progress)
        {
            // count is a float, so the reports divide as floats: 0.25, 0.5, 0.75, 1. The final
            // progress(1) then reports 1 a second time.
            float count = 4;
            int progressVal = 0;
            _shapeData = new ShapeXToData();
            yield return new UnityEngine.WaitForFixedUpdate();
            progress((++progressVal)/ count);
            _colorData = new ColorXToData();
            yield return new UnityEngine.WaitForFixedUpdate();
            progress((++progressVal) / count);
            _articleData = new ArticleXToData();
            yield return new UnityEngine.WaitForFixedUpdate();
            progress((++progressVal) / count);
            _pictureData = new PictureXToData();
            yield return new UnityEngine.WaitForFixedUpdate();
            progress((++progressVal) / count);
            progress(1);
            yield return null;
        }

        #region 便捷方法
        /// <summary>
        /// 图形的配置文件
        /// </summary>
        private ShapeXToData _shapeData;
        /// <summary>
        /// Null until WaitParseXml has constructed the shape data.
        /// </summary>
        public ShapeXToData ShapeData { get { return _shapeData; } }

        /// <summary>
        /// 颜色的配置文件
        /// </summary>
        private ColorXToData _colorData;
        public ColorXToData ColorData { get { return _colorData; } }

        /// <summary>
        /// 文章的配置文件
        /// </summary>
        private ArticleXToData _articleData;
        public ArticleXToData ArticleData { get { return _articleData; } }
        /// <summary>
        /// 图片的配置文件
        /// </summary>
        private PictureXToData _pictureData;
        public PictureXToData PictureData { get { return _pictureData; } }

        #endregion
    }
}
