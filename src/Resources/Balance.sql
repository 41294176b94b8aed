-- Balance data, loaded at start into the balance database (DataBaseManager.LoadBalance).
-- Item ids: millions = 10 + item type (1 resource, 2 weapon, 3 armour, 4 food, 5 supply, 6 feed,
-- 7 seed, 8 building), hundred thousands = tier (1 Makeshift, 2 Skilful).
-- Enums as numbers: AttackType 0 ShootOneHand, 1 Bow, 2 Bucket, 3 Melee, 4 Spear;
-- EquipReference 1 Weapon, 2 Supply, 3 Head, 4 Body; Workbench 0 none, 1 Wood, 2 Smithy, 3 Eat;
-- Danger 0 Safe, 1 Low, 2 Medium, 3 Hard.

CREATE TABLE UltimateData (Id integer primary key, Name varchar);
INSERT INTO UltimateData (Id, Name) VALUES
 (11000001, 'Wood'), (11000002, 'Stone'), (11000003, 'Fiber'), (11000004, 'IronOre'),
 (12000001, 'Pistol'), (12000002, 'Bow'), (12000003, 'Bucket'), (12100001, 'MakeshiftAxe'), (12000004, 'Spear'),
 (13000001, 'LeatherHelmet'), (13000002, 'LeatherJacket'),
 (14000001, 'Apple'), (14000002, 'Meat'), (14000003, 'CookedMeat'),
 (15000001, 'Arrow'), (15000002, 'Bullet'),
 (16000001, 'AnimalFeed'),
 (17000001, 'Seeds'),
 (18000001, 'WoodenChest');

CREATE TABLE Weapon (Id integer primary key, Name varchar, EquipReference integer, Durability integer,
 AttackType integer, Damage float, DefensePenetration float, AttackRange float);
INSERT INTO Weapon VALUES
 (12000001, 'Pistol', 1, 60, 0, 40, 10, 30),
 (12000002, 'Bow', 1, 50, 1, 15, 5, 25),
 (12000003, 'Bucket', 1, 100, 2, 0, 0, 2),
 (12100001, 'MakeshiftAxe', 1, 30, 3, 10, 2, 2),
 (12000004, 'Spear', 1, 40, 4, 14, 4, 3);

CREATE TABLE Armour (Id integer primary key, Name varchar, EquipReference integer, Durability integer);
INSERT INTO Armour VALUES
 (13000001, 'LeatherHelmet', 3, 40),
 (13000002, 'LeatherJacket', 4, 60);

CREATE TABLE Food (Id integer primary key, Name varchar, FoodRegen float, WaterRegen float, HealthRegen float, EnergyRegen float);
INSERT INTO Food VALUES
 (14000001, 'Apple', 100, 50, 0, 10),
 (14000002, 'Meat', 150, 0, -5, 0),
 (14000003, 'CookedMeat', 300, 0, 20, 20);

CREATE TABLE Supply (Id integer primary key, Name varchar, EquipReference integer, Durability integer,
 AttackType integer, Damage float, DefensePenetration float);
INSERT INTO Supply VALUES
 (15000001, 'Arrow', 2, 1, 1, 5, 5),
 (15000002, 'Bullet', 2, 1, 0, 10, 10);

CREATE TABLE Chest (Id integer primary key, Name varchar, Capasity integer);
INSERT INTO Chest VALUES (18000001, 'WoodenChest', 10);

-- A recipe (CraftId) gives its CraftPivot results for its CraftRecord resources.
CREATE TABLE CraftPivot (CraftId integer, ResultId integer, ResultCount integer, Time float, PlayerLevel integer, WorkbenchType integer);
INSERT INTO CraftPivot VALUES
 (1, 12100001, 1, 5, 1, 0),
 (2, 18000001, 1, 10, 1, 0),
 (3, 15000001, 5, 3, 1, 1),
 (4, 12000002, 1, 10, 2, 1),
 (5, 12000004, 1, 8, 3, 0),
 (6, 12000001, 1, 30, 2, 2),
 (7, 16000001, 1, 3, 1, 0);

CREATE TABLE CraftRecord (CraftId integer, ResourceId integer, ResourceCount integer);
INSERT INTO CraftRecord VALUES
 (1, 11000001, 3), (1, 11000002, 2),
 (2, 11000001, 10),
 (3, 11000001, 1), (3, 11000003, 1),
 (4, 11000001, 3), (4, 11000003, 2),
 (5, 11000001, 2), (5, 11000002, 1),
 (6, 11000004, 5),
 (7, 14000001, 2);

-- What each source drops: Count of ItemId with Chance (0..1).
CREATE TABLE SourceDrop (SourceName varchar, ItemId integer, Count integer, Chance float);
INSERT INTO SourceDrop VALUES
 ('Tree', 11000001, 3, 1), ('Tree', 14000001, 1, 0.5),
 ('Rock', 11000002, 2, 1), ('Rock', 11000004, 5, 1),
 ('Boar', 14000002, 2, 1),
 ('Wolf', 14000002, 1, 1),
 ('Farm', 14000001, 3, 1), ('Farm', 17000001, 1, 1),
 ('XMassTree', 14000001, 5, 1),
 ('Bush', 11000003, 4, 1), ('Bush', 17000001, 2, 1),
 ('SupplyCrate', 15000002, 20, 1), ('SupplyCrate', 13000001, 1, 1), ('SupplyCrate', 13000002, 1, 1);

-- One row per resource of the island; IslandInfo reads the rows with its object name.
CREATE TABLE IslandData (Name varchar, DisplayName varchar, Danger integer, PvpEnabled integer, Resources integer);
INSERT INTO IslandData VALUES
 ('HomeIsland', 'Home Island', 0, 0, 11000001),
 ('HomeIsland', 'Home Island', 0, 0, 11000002),
 ('WolfIsland', 'Wolf Island', 2, 1, 11000004),
 ('NorthWreck', 'Shipwreck', 1, 0, 11000001),
 ('EastWreck', 'Shipwreck', 1, 0, 11000001);

CREATE TABLE AnimalBalance (Name varchar, MaxHealth integer, HealthRegeneration integer, RunSpeed float, WalkSpeed float,
 SpeedAcceleration float, AttackRate float, DamageScores integer, AttackDistance float, ReactionRadius float,
 PatrolRadius float, GroupPatrolRadius float, AttackRadius float, SpawnTime float);
INSERT INTO AnimalBalance VALUES
 ('Boar', 100, 1, 6, 2, 4, 1.5, 10, 2, 10, 15, 30, 20, 120),
 ('Wolf', 80, 1, 8, 2.5, 6, 1, 15, 2, 20, 25, 40, 30, 180);

-- Building pieces (BuildPrimitives/<Name>), made by hand.
INSERT INTO UltimateData (Id, Name) VALUES (18000002, 'Foundation'), (18000003, 'Wall');
INSERT INTO CraftPivot VALUES (11, 18000002, 1, 3, 1, 0), (12, 18000003, 1, 3, 1, 0);
INSERT INTO CraftRecord VALUES (11, 11000001, 1), (12, 11000001, 1);
