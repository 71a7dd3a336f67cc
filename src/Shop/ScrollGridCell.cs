/*
 * A shop carousel cell that takes a hero GameObject into its own container, shades it when it is
 * not bought, and drives an Animator through bool parameters named bought and highlighted. The
 * nested Model pairs the hero with its display name, ID and IAP info, and reads the bought state
 * from save data on every access, so it stays current after a purchase.
 */
namespace Shop
{
    using System;
    using global::Shop.IAP;
    using UnityEngine;
    using UnityEngine.UI;

    public class ScrollGridCell : MonoBehaviour
    {
        [SerializeField] private GameObject _heroContainer;
        [SerializeField] private Vector3 _heroContainerNormalScale;
        [SerializeField] private Vector3 _heroContainerHighlightedScale;

        [SerializeField] private Vector3 _heroContainerNormalRotation;
        [SerializeField] private Vector3 _heroContainerHighlightedRotation;

        [SerializeField] private Animator _highlightAnimationController;
        private Model _data;

        private bool _highlighted;

        public Model Data
        {
            get { return _data; }
        }

        public void UpdateUIWithData(Model data)
        {
            // Model does not overload ==, so this is reference equality: only the same instance
            // skips the reparenting.
            if (data == _data)
                return;

            _data = data;

            // Local position and scale are read before SetParent and written back after, so the
            // hero keeps the same local values inside the new container.
            var savedPosition = _data.Hero.transform.localPosition;
            var heroGo = _data.Hero;
            var currentScale = heroGo.transform.localScale;

            heroGo.transform.SetParent(_heroContainer.transform);

            heroGo.transform.localPosition = savedPosition;
            heroGo.transform.localScale = currentScale;

            // Shadow 0 for a bought hero, 1 otherwise.
            _data.HeroViewShop.Shadow(_data.IsBought ? 0 : 1);

            _heroContainer.transform.localScale = _heroContainerNormalScale;

            ChangeState(false, true);
        }

        public void ChangeState(bool highlighted, bool animated = true)
        {
            // Does nothing before UpdateUIWithData has supplied a model, for example when OnEnable
            // runs first.
            if (_data == null)
                return;
            _highlighted = highlighted;

            _highlightAnimationController.SetBool("bought", _data.IsBought);

            if (_data.IsBought)
            {
                // Only bought heroes have their animation switched on with the highlight.
                _data.HeroViewShop.Animator = highlighted;
            }

            if (animated)
            {
                _highlightAnimationController.SetBool("highlighted", _highlighted);
            }
            else
            {
                // Without animation, the matching state is also played from time zero so the cell
                // jumps straight to its look.
                _highlightAnimationController.SetBool("highlighted", _highlighted);

                var animName = _highlighted ? "HighlightingHero" : "Idle";
                _highlightAnimationController.Play(animName, 0, 0.0f);
            }
        }

        private void OnEnable()
        {
            // Reapplies the last highlight state immediately whenever the cell is enabled again.
            ChangeState(_highlighted, false);
        }

        public class Model
        {
            public Model(string name, GameObject hero, HeroViewShop heroViewShop, int id, IAPInfo iapInfo)
            {
                Name = name;
                Hero = hero;
                HeroViewShop = heroViewShop;
                ID = id;
                IAPInfo = iapInfo;
            }

            public Model(Shop.ItemInfo itemInfo, Shop.Item item) : this(itemInfo.Name, item.Hero, item.HeroViewShop, item.ItemID, itemInfo.IAPInfo)
            {
            }

            public String Name { get; set; }

            public GameObject Hero { get; set; }

            public HeroViewShop HeroViewShop { get; set; }

            public int ID { get; set; }

            public IAPInfo IAPInfo { get; set; }

            public bool IsBought
            {
                get
                {
                    return SimpleSingelton<SaveDataFile>.Instance.Data.isHeroBoughtAt(ID);
                }
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                // An exact type check, so subclasses never compare equal.
                if (obj.GetType() != typeof(Model))
                {
                    return false;
                }

                var model = (Model)obj;
                // HeroViewShop and IAPInfo are not compared, and IsBought is read live from save
                // data.
                return IsBought == model.IsBought && Name == model.Name && Hero == model.Hero && ID == model.ID;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
    }
}
