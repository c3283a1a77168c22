/*
 * A pager control: first, previous, next and last buttons and a typed page number keep the current
 * page within 1..MaxPage. Every change that moves the page goes through OnPageChange, which
 * refreshes the page field and the "/max" label and raises OnPageChanged with the new page.
 * SetMaxPage, Init and ResetPage without its flag change state without raising the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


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
            First.onClick.AddListener(SetFirstPage);
            Last.onClick.AddListener(SetLastPage);
            Previour.onClick.AddListener(SetPrePage);
            Next.onClick.AddListener(SetNextPage);
            Go.onClick.AddListener(SubmitPageFieldTxt);
            // Pushes the initial page to the UI and to any OnPageChanged listeners already
            // attached.
            OnPageChange();
        }

        private int _page = 1;

        public int Page
        {
            get { return _page; }

        }

        /// <summary>
        /// Upper bound used until SetMaxPage or MaxPage sets another.
        /// </summary>
        private int _maxPage = 9999;
        /// <summary>
        /// 设置最大页数
        /// </summary>
        /// <param name="max"></param>
        public void SetMaxPage(int max)
        {
            _maxPage = max;
            // Pulls the page down to the new maximum but never below 1: page 12 with max 10
            // becomes 10, and page 3 with max 0 becomes 1.
            if (_page > max)
                _page = Mathf.Max(1, max);
            pageInputField.text = Page.ToString();
            PagesTexts.text = string.Format("/{0}", MaxPage);
        }

        internal void Init()
        {
            _page = 1;
        }

        internal void ResetPage(bool triggerEvent = false)
        {
            // Acts only when not already on page 1; without triggerEvent neither the field text
            // nor the listeners are updated.
            if(_page != 1)
            {
                _page = 1;
                if (triggerEvent)
                    OnPageChange();
            }
                
        }

        private void SubmitPageFieldTxt()
        {
            int page;
            // Non-numeric text is ignored; "15" with MaxPage 10 goes to 10, "0" or negatives go to
            // 1, and landing on the current page raises nothing.
            if(int.TryParse(pageInputField.text, out page))
            {
                if (page > MaxPage)
                    page = MaxPage;
                if (page < 1)
                    page = 1;

                if(page != _page)
                {
                    _page = page;
                    OnPageChange();
                }
            }
        }

        private void SetNextPage()
        {
            if (Page < MaxPage)
            {
                _page += 1;
                OnPageChange();
            }
        }

        public UnityIntEvent OnPageChanged = new UnityIntEvent();

        public int MaxPage
        {
            get { return _maxPage; }
            // Unlike SetMaxPage, this always raises OnPageChanged, even when the page did not
            // move.
            set { _maxPage = value; if (_page > value) _page = Mathf.Max(1, value); OnPageChange(); }
        }

        private void OnPageChange()
        {
            pageInputField.text = Page.ToString();
            PagesTexts.text = string.Format("/{0}", MaxPage);
            OnPageChanged?.Invoke(Page);
        }

        private void SetPrePage()
        {
            if (_page > 1)
            {
                _page -= 1;
                OnPageChange();
            }
        }

        private void SetFirstPage()
        {
            if (Page != 1)
            {
                _page = 1;
                OnPageChange();
            }
        }

        private void SetLastPage()
        {
            if (Page != MaxPage)
            {
                _page = MaxPage;
                OnPageChange();
            }
        }
    }
