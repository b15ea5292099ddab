-- Stands in for the company's look-ups database (the file that GetAllLookUps hands out): the schema that
-- VcrApp.Entities.ServiceEntities.ServiceContext reads (tables named as its entity classes) and a small seed.
-- The ApiServer builds lookups.db from this file and writes the file's hash into summary.hash.

CREATE TABLE summary (id INTEGER PRIMARY KEY, hash TEXT);
INSERT INTO summary (hash) VALUES ('');

CREATE TABLE vcr__attrs_lists_items (id INTEGER PRIMARY KEY, list_id TEXT, item_caption TEXT, item_value TEXT);
CREATE INDEX attrs_list_ix ON vcr__attrs_lists_items (list_id);
INSERT INTO vcr__attrs_lists_items (id, list_id, item_caption, item_value) VALUES
 (1, 'title_status', 'Clean', 'clean'), (2, 'title_status', 'Salvage', 'salvage'), (3, 'title_status', 'Rebuilt', 'rebuilt'),
 (4, 'title_state', 'Massachusetts', 'MA'), (5, 'title_state', 'New York', 'NY'), (6, 'title_state', 'Texas', 'TX'),
 (7, 'title_state_ca', 'Ontario', 'ON'), (8, 'title_state_ca', 'Quebec', 'QC'),
 (9, 'audio', 'AM/FM', 'am/fm'), (10, 'audio', 'AM/FM/CD', 'am/fm/cd'), (11, 'audio', 'Premium', 'premium'),
 (12, 'top_Style', 'Hard Top', 'hard top'), (13, 'top_Style', 'Sunroof', 'sunroof'), (14, 'top_Style', 'Convertible', 'convertible'),
 (15, 'interior_type', 'Cloth', 'cloth'), (16, 'interior_type', 'Leather', 'leather'), (17, 'interior_type', 'Vinyl', 'vinyl'),
 (18, 'exteriorColor', 'Black', 'BLACK'), (19, 'exteriorColor', 'White', 'WHITE'), (20, 'exteriorColor', 'Silver', 'SILVER'), (21, 'exteriorColor', 'Red', 'RED'),
 (22, 'interiorColor', 'Black', 'BLACK'), (23, 'interiorColor', 'Gray', 'GRAY'), (24, 'interiorColor', 'Tan', 'TAN'),
 (25, 'vehicle_listing_categories_evnerex', 'Standard', 'standard'), (26, 'vehicle_listing_categories_evnerex', 'As Is', 'as is'),
 (27, 'physical_location_ind', 'At Auction', 'at auction'), (28, 'physical_location_ind', 'At Distribution Center', 'dc'), (29, 'physical_location_ind', 'At Dealer', 'at dealer'),
 (30, 'physical_location_code', 'Boston Lot', 'adesa boston'), (31, 'physical_location_code', 'Dallas Lot', 'dallas lot'),
 (32, 'inspection_company_id', 'In House', 'in house'), (33, 'inspection_company_id', 'Third Party', 'third party'),
 (34, 'facilitated_auction_code', 'North Sale', 'north sale'), (35, 'facilitated_auction_code', 'South Sale', 'south sale'),
 (36, 'functional_inspection', 'OK', 'OK'), (37, 'functional_inspection', 'Needs Repair', 'NEEDS REPAIR'), (38, 'functional_inspection', 'Inoperable', 'INOPERABLE'),
 (39, 'disclosure_code', 'Odometer Discrepancy', 'odometer discrepancy'), (40, 'disclosure_code', 'Flood Damage', 'flood damage'), (41, 'disclosure_code', 'Frame Damage', 'frame damage'),
 (42, 'condition_condition', 'Scratched', 'scratched'), (43, 'condition_condition', 'Dented', 'dented'), (44, 'condition_condition', 'Cracked', 'cracked'), (45, 'condition_condition', 'Broken', 'broken'), (46, 'condition_condition', 'Missing', 'missing'),
 (47, 'condition_severity', 'less than 1/4"', 'less than 1/4"'), (48, 'condition_severity', '1/4" to 1/2"', '1/4" to 1/2"'), (49, 'condition_severity', '1/2" to 1"', '1/2" to 1"'), (50, 'condition_severity', 'less than 1"', 'less than 1"'),
 (51, 'prior_paint_condition', 'Repainted', 'repainted'), (52, 'prior_paint_condition', 'Overspray', 'overspray'),
 (53, 'prior_paint_description', 'Hood', 'hood'), (54, 'prior_paint_description', 'Front Bumper', 'front bumper'),
 (55, 'overall_condition_other_description', 'Aftermarket Parts', 'aftermarket parts'), (56, 'overall_condition_other_description', 'Warning Lights', 'warning lights'),
 (57, 'overall_condition_exterior_condition', 'Scratched', 'scratched'), (58, 'overall_condition_exterior_condition', 'Dented', 'dented'), (59, 'overall_condition_exterior_condition', 'Cracked', 'cracked'), (60, 'overall_condition_exterior_condition', 'Broken', 'broken'), (61, 'overall_condition_exterior_condition', 'Missing', 'missing'),
 (62, 'overall_condition_exterior_severity', 'less than 1/4"', 'less than 1/4"'), (63, 'overall_condition_exterior_severity', '1/4" to 1/2"', '1/4" to 1/2"'), (64, 'overall_condition_exterior_severity', '1/2" to 1"', '1/2" to 1"'),
 (65, 'overall_condition_interior_condition', 'Scratched', 'scratched'), (66, 'overall_condition_interior_condition', 'Dented', 'dented'), (67, 'overall_condition_interior_condition', 'Cracked', 'cracked'), (68, 'overall_condition_interior_condition', 'Broken', 'broken'), (69, 'overall_condition_interior_condition', 'Missing', 'missing'),
 (70, 'overall_condition_interior_severity', 'less than 1/4"', 'less than 1/4"'), (71, 'overall_condition_interior_severity', '1/4" to 1/2"', '1/4" to 1/2"'), (72, 'overall_condition_interior_severity', '1/2" to 1"', '1/2" to 1"'),
 (73, 'overall_condition_frame_condition', 'Scratched', 'scratched'), (74, 'overall_condition_frame_condition', 'Dented', 'dented'), (75, 'overall_condition_frame_condition', 'Cracked', 'cracked'), (76, 'overall_condition_frame_condition', 'Broken', 'broken'), (77, 'overall_condition_frame_condition', 'Missing', 'missing'),
 (78, 'overall_condition_frame_severity', 'less than 1/4"', 'less than 1/4"'), (79, 'overall_condition_frame_severity', '1/4" to 1/2"', '1/4" to 1/2"'), (80, 'overall_condition_frame_severity', '1/2" to 1"', '1/2" to 1"');

CREATE TABLE vcr__main_options_groups (id INTEGER PRIMARY KEY, lookup_name TEXT);
INSERT INTO vcr__main_options_groups (id, lookup_name) VALUES (1, 'Comfort'), (2, 'Safety'), (3, 'Entertainment');

CREATE TABLE vcr__main_options (id INTEGER PRIMARY KEY, master_id INTEGER REFERENCES vcr__main_options_groups (id), lookup_name TEXT);
INSERT INTO vcr__main_options (id, master_id, lookup_name) VALUES
 (1, 1, 'Air Conditioning'), (2, 1, 'Heated Seats'), (3, 1, 'Power Windows'), (4, 1, 'Cruise Control'),
 (5, 2, 'ABS'), (6, 2, 'Side Airbags'), (7, 2, 'Backup Camera'),
 (8, 3, 'Navigation'), (9, 3, 'Bluetooth'), (10, 3, 'Premium Sound');

CREATE TABLE vcr__templates (id INTEGER PRIMARY KEY, template_type TEXT, template_name TEXT, template_text TEXT);
INSERT INTO vcr__templates (id, template_type, template_name, template_text) VALUES
 (1, 'description', 'Clean trade-in', 'Clean trade-in, one owner, service records available.'),
 (2, 'description', 'Fleet vehicle', 'Former fleet vehicle, regular maintenance.'),
 (3, 'comments', 'Needs detail', 'Vehicle needs a full detail before sale.'),
 (4, 'comments', 'Keys', 'Only one key present.'),
 (5, 'options', 'Base comfort', '{"se_option_selected_1":1,"se_option_selected_3":1,"options_other":""}'),
 (6, 'options', 'Fully loaded', '{"se_option_selected_1":1,"se_option_selected_2":1,"se_option_selected_7":1,"se_option_selected_8":1,"options_other":"Tow package"}');

CREATE TABLE AdditionalCommentTemplate (id INTEGER PRIMARY KEY, name TEXT, value TEXT);
CREATE TABLE DescriptionTemplate (id INTEGER PRIMARY KEY, name TEXT, value TEXT);

CREATE TABLE vcr__default_grading (id INTEGER PRIMARY KEY, section TEXT, descr TEXT, grading REAL);
INSERT INTO vcr__default_grading (id, section, descr, grading) VALUES
 (1, 'condition', 'scratched', 1.0), (2, 'condition', 'dented', 2.0), (3, 'condition', 'cracked', 3.0),
 (4, 'condition', 'broken', 4.0), (5, 'condition', 'missing', 4.5),
 (6, 'severity', 'less than 1/4"', 0.0), (7, 'severity', '1/4" to 1/2"', 1.0), (8, 'severity', '1/2" to 1"', 2.0), (9, 'severity', 'less than 1"', 3.0);

CREATE TABLE vcr__grading_map (id INTEGER PRIMARY KEY, grading REAL, condition TEXT, description TEXT, color TEXT, highlight_color TEXT);
INSERT INTO vcr__grading_map (id, grading, condition, description, color, highlight_color) VALUES
 (1, 0.0, 'EXCELLENT', 'No visible defects', '#FF2E7D32', '#FF66BB6A'), (2, 0.5, 'EXCELLENT', 'Minimal wear', '#FF388E3C', '#FF81C784'),
 (3, 1.0, 'VERY GOOD', 'Minor cosmetic wear', '#FF689F38', '#FF9CCC65'), (4, 1.5, 'VERY GOOD', 'Light cosmetic wear', '#FF7CB342', '#FFAED581'),
 (5, 2.0, 'GOOD', 'Normal wear', '#FFC0CA33', '#FFDCE775'), (6, 2.5, 'GOOD', 'Some repairs needed', '#FFFDD835', '#FFFFF176'),
 (7, 3.0, 'FAIR', 'Noticeable damage', '#FFFFB300', '#FFFFD54F'), (8, 3.5, 'FAIR', 'Several repairs needed', '#FFFB8C00', '#FFFFB74D'),
 (9, 4.0, 'POOR', 'Major damage', '#FFF4511E', '#FFFF8A65'), (10, 4.5, 'POOR', 'Extensive damage', '#FFE53935', '#FFE57373'),
 (11, 5.0, 'ROUGH', 'Severe damage', '#FFB71C1C', '#FFEF5350');

CREATE TABLE vcr_country_state (id INTEGER PRIMARY KEY, state TEXT, shortcode TEXT);
INSERT INTO vcr_country_state (id, state, shortcode) VALUES
 (1, 'Massachusetts', 'MA'), (2, 'New York', 'NY'), (3, 'Texas', 'TX'), (4, 'Ontario', 'ON'), (5, 'Quebec', 'QC');

CREATE TABLE lu_geo_country (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_geo_country (id, master_id, lookup_name) VALUES (1, 0, 'USA'), (2, 0, 'Canada');

CREATE TABLE lu_geo_state (id INTEGER PRIMARY KEY, master_id INTEGER REFERENCES lu_geo_country (id), lookup_name TEXT);
INSERT INTO lu_geo_state (id, master_id, lookup_name) VALUES (1, 1, 'Massachusetts'), (2, 1, 'New York'), (3, 1, 'Texas'), (4, 2, 'Ontario'), (5, 2, 'Quebec');

-- Look-ups of the vehicle's fields; their sets in ServiceContext are named as the report editor's controls.
-- A year's id is the year less 1960, as VehicleSerializer stores it. The rows run from 1980 to 2039: every model year
-- that the VIN decode's year letter can name in one of its two 30-year cycles.
CREATE TABLE lu_year (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
WITH RECURSIVE years (id) AS (SELECT 20 UNION ALL SELECT id + 1 FROM years WHERE id < 79)
INSERT INTO lu_year (id, master_id, lookup_name) SELECT id, 0, CAST(id + 1960 AS TEXT) FROM years;

CREATE TABLE lu_make (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_make (id, master_id, lookup_name) VALUES (1, 0, 'FORD'), (2, 0, 'HONDA'), (3, 0, 'TOYOTA'), (4, 0, 'CHEVROLET');

CREATE TABLE lu_model (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
CREATE INDEX lu_model_master_ix ON lu_model (master_id);
INSERT INTO lu_model (id, master_id, lookup_name) VALUES
 (1, 1, 'F-150'), (2, 1, 'FOCUS'), (3, 2, 'ACCORD'), (4, 2, 'CIVIC'), (5, 3, 'CAMRY'), (6, 3, 'COROLLA'), (7, 4, 'MALIBU'), (8, 4, 'SILVERADO');

CREATE TABLE lu_trim (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
CREATE INDEX lu_trim_master_ix ON lu_trim (master_id);
INSERT INTO lu_trim (id, master_id, lookup_name) VALUES
 (1, 1, 'XL'), (2, 1, 'XLT'), (3, 2, 'SE'), (4, 3, 'LX'), (5, 3, 'EX'), (6, 4, 'LX'), (7, 5, 'LE'), (8, 5, 'XLE'), (9, 6, 'LE'), (10, 7, 'LT'), (11, 8, 'LT'), (12, 1, 'LARIAT');

CREATE TABLE lu_motorized_type (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_motorized_type (id, master_id, lookup_name) VALUES (1, 0, 'MOTORCYCLES'), (2, 0, 'RVS'), (3, 0, 'CARS & TRUCKS & VANS');

CREATE TABLE lu_vehicle_state (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_vehicle_state (id, master_id, lookup_name) VALUES (1, 0, 'NEW'), (2, 0, 'USED'), (3, 0, 'CERTIFIED');

CREATE TABLE lu_body (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_body (id, master_id, lookup_name) VALUES (1, 0, 'SEDAN'), (2, 0, 'COUPE'), (3, 0, 'PICKUP'), (4, 0, 'SUV'), (5, 0, 'HATCHBACK');

CREATE TABLE lu_doors (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_doors (id, master_id, lookup_name) VALUES (2, 0, '2'), (3, 0, '3'), (4, 0, '4'), (5, 0, '5');

CREATE TABLE lu_fuel_type (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_fuel_type (id, master_id, lookup_name) VALUES (1, 0, 'GASOLINE'), (2, 0, 'DIESEL'), (3, 0, 'HYBRID'), (4, 0, 'ELECTRIC');

CREATE TABLE lu_engine_cyl (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_engine_cyl (id, master_id, lookup_name) VALUES (4, 0, '4 CYL'), (6, 0, '6 CYL'), (8, 0, '8 CYL');

CREATE TABLE lu_transmission (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_transmission (id, master_id, lookup_name) VALUES (1, 0, 'AUTOMATIC'), (2, 0, 'MANUAL'), (3, 0, 'CVT');

CREATE TABLE lu_drive_type (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_drive_type (id, master_id, lookup_name) VALUES (1, 0, 'FWD'), (2, 0, 'RWD'), (3, 0, 'AWD'), (4, 0, '4WD');

CREATE TABLE lu_color (id INTEGER PRIMARY KEY, master_id INTEGER, lookup_name TEXT);
INSERT INTO lu_color (id, master_id, lookup_name) VALUES (1, 0, 'BLACK'), (2, 0, 'WHITE'), (3, 0, 'SILVER'), (4, 0, 'RED'), (5, 0, 'GRAY'), (6, 0, 'TAN');
