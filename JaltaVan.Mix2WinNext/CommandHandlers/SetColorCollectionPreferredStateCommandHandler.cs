/*
 * Marks a color collection as preferred or not for one brand in the user database. HandleInternal
 * gets or creates the ColorCollection by name, then finds or creates the BrandColorCollection
 * linking the brand to it, and stores the flag in that link's DisplayOrder. A newly created
 * collection is saved on its own, before the link is changed and saved.
 */
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SetColorCollectionPreferredStateCommandHandler : CommandHandler<UserDbContext, SetColorCollectionPreferredStateCommand>
    {
		public SetColorCollectionPreferredStateCommandHandler(IContextFactory<UserDbContext> userDbContextFactory)
            : base(userDbContextFactory)
        {
        }

        protected override void HandleInternal(SetColorCollectionPreferredStateCommand cmd, UserDbContext userDbContext)
        {
            // Change detection stays on so that SaveChanges notices the DisplayOrder assignment on
            // a link that was loaded, not added.
            userDbContext.Configuration.AutoDetectChangesEnabled = true;

            userDbContext.Brands.FirstOrDefault(e => e.BrandId == cmd.Brand.Brand.BrandId);

            ColorCollection collection = GetOrAddColorCollection(userDbContext, cmd.Collection.Name);

            // The existing link is matched by brand id and collection name, not by
            // ColorCollectionId. A new link starts with no display order.
            BrandColorCollection relation =
                userDbContext.BrandColorCollections.FirstOrDefault(e => e.BrandId == cmd.Brand.Brand.BrandId && e.Name == cmd.Collection.Name);
            if (relation == null)
            {
                relation = new BrandColorCollection 
                    {
                        BrandId = cmd.Brand.Brand.BrandId,
                        ColorCollectionId = collection.ColorCollectionId,
                        Name = cmd.Collection.Name,
                        ShortName = cmd.Collection.ShortName,
                        DisplayOrder = null,
                        InShopCalctypeId = null
                    };
                userDbContext.BrandColorCollections.Add(relation);
            }

            // A DisplayOrder of 1 marks the collection as preferred for the brand, and null marks
            // it as not preferred.
            if (cmd.IsPreferred)
            {
                (relation.DisplayOrder) = 1;
            }
            else
            {
                relation.DisplayOrder = null;
            }
            userDbContext.SaveChanges();
        }

        private ColorCollection GetOrAddColorCollection(UserDbContext userDbContext, string name)
        {
            ColorCollection colorCollection = userDbContext.ColorCollections.FirstOrDefault(e => e.Name == name);
            
            if (colorCollection != null)
            {
                return colorCollection;
            }
            
            colorCollection = new ColorCollection
                {
                    ColorCollectionId = GenerateNewColorCollectionId(userDbContext),
                    Name = name,
                    ShortName = "",
                };

            userDbContext.ColorCollections.Add(colorCollection);
            // Saving here writes the new collection before HandleInternal builds the link that
            // refers to its id.
            userDbContext.SaveChanges();

            return colorCollection;
        }

        private int GenerateNewColorCollectionId(UserDbContext context)
        {
            // The next id is one above the highest existing id. With ids 3 and 7 this gives 8.
            // With no rows, DefaultIfEmpty yields a single null, which maps to 0, so the first id
            // is 1.
            return context.ColorCollections.DefaultIfEmpty().Max(e => e == null ? 0 : e.ColorCollectionId) + 1;
        }
    }
}
