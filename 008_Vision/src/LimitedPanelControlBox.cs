using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


    /// <summary>
    /// Paging control for a list: first, previous, next, last and a typed page number, with the
    /// page kept between 1 and MaxPage.
    /// </summary>
    public class LimitedPanelControlBox : UIBehaviour
    {

        #region Inspector Fields

        [SerializeField]
        private Button First;

        [SerializeField]
        private Button Previour;

        [SerializeField]
        private Button Next;

        [SerializeField]
        private Button Last;

        [SerializeField]
        private InputField pageInputField;

        [SerializeField]
        private Button Go;

        [SerializeField]
        private Text PagesTexts;


        #endregion

        protected override void Start()
        {
            First.onClick.AddListener(SetPage1);
            Last.onClick.AddListener(SetPage_f1);
            Previour.onClick.AddListener(SetPrePage);
            Next.onClick.AddListener(SetNextPage);
            Go.onClick.AddListener(SubmitPageFieldTxt);
            (this).OnPageChange();
        }

        /// <summary>
        /// Pages are 1-based; 1 is the lowest value every setter allows.
        /// </summary>
        private int _page = 1;

        public int Page
        {
            get { return _page; }

        }

        /// <summary>
        /// The default maximum only applies until SetMaxPage or MaxPage is assigned.
        /// </summary>
        private int _maxPage = 9999;
        /// <summary>
        /// 设置最大页数
        /// </summary>
        /// <param name="max"></param>
        public void SetMaxPage(int max)
        {
            (this)._maxPage = max;
            if ((this)._page > max)
                (this)._page = Mathf.Max(1, max);
            (this).pageInputField.text = (this).Page.ToString();
            (this).PagesTexts.text = string.Format("/{0}", (this).MaxPage);
        }

        internal void Init()
        {
            (this)._page = 1;
        }

        /// <summary>
        /// Only raises the event when the page actually moved, and only if asked, so a caller can
        /// reset quietly.
        /// </summary>
        internal void ResetPage(bool triggerEvent = false)
        {
            if((this)._page != 1)
            {
                (this)._page = 1;
                if (triggerEvent)
                    (this).OnPageChange();
            }
                
        }

        private void SubmitPageFieldTxt()
        {
            int page;
            // Text that does not parse as an integer is ignored and the field keeps the typed
            // text.
            if(int.TryParse((this).pageInputField.text, out page))
            {
                // Out-of-range input is clamped, not rejected: typing 50 with MaxPage 12 goes to
                // page 12, typing 0 or -3 goes to page 1.
                if (page > (this).MaxPage)
                    page = (this).MaxPage;
                if (page < 1)
                    page = 1;

                if((page) != (this)._page)
                {
                    (this)._page = page;
                    (this).OnPageChange();
                }
            }
        }

        private void SetNextPage()
        {
            if ((this).Page < (this).MaxPage)
            {
                (this)._page += 1;
                (this).OnPageChange();
            }
        }

        public UnityIntEvent OnPageChanged = new UnityIntEvent();

        public int MaxPage
        {
            get { return _maxPage; }
            // Setting MaxPage always refreshes the labels and raises the event, even when the
            // current page is unchanged.
            set { _maxPage = value; if (_page > value) _page = Mathf.Max(1, value); OnPageChange(); }
        }

        private void OnPageChange()
        {
            (this).pageInputField.text = (this).Page.ToString();
            (this).PagesTexts.text = string.Format("/{0}", (this).MaxPage);
            // Listeners receive the new 1-based page number.
            OnPageChanged?.Invoke((this).Page);
        }

        private void SetPrePage()
        {
            if ((this)._page > 1)
            {
                (this)._page -= 1;
                (this).OnPageChange();
            }
        }

        private void SetPage1()
        {
            if ((this).Page != 1)
            {
                (this)._page = 1;
                (this).OnPageChange();
            }
        }

        private void SetPage_f1()
        {
            if ((this).Page != (this).MaxPage)
            {
                (this)._page = (this).MaxPage;
                (this).OnPageChange();
            }
        }
    }
